/*
 * Builds the API login from a vFirmenZuParser row, creates the parser API client, and assembles a
 * ParserZuFirma describing the link between company, customer and parser. Both out parameters are
 * assigned, and the returned object is the same instance as firmaObj. The id of an existing parser
 * assignment for the customer is looked up remotely, and any failure there leaves it at 0.
 */
using System.Linq;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Tools
{
    public class ApiKonverterService
    {
        public Ralvitix.ModelsCS.GlobalRalvitixApi.ParserZuFirma LadeParserUndFirmenObjekt(out RalvitixApi.Parser apiKonfig, out Ralvitix.ModelsCS.GlobalRalvitixApi.ParserZuFirma firmaObj, vFirmenZuParser parser)
        {
            var kkConfig = new LoginDaten()
            {
                FirmenId = parser.FirmenId,
                FirmenKundenId = parser.FirmenKundenId,
                Url = parser.ApiUrl,
                Login = parser.ApiLogin,
                Password = parser.ApiPasswort,
                FirmenNummer = parser.FirmenNummer
            };
            apiKonfig = new RalvitixApi.Parser(kkConfig);
            long parserFirmenKundenId = 0;
            try
            {
                // Blocks on the async call; the first assignment with the same ParserId supplies
                // its Id, and no match or a null list gives 0.
                var parserZufirmen = apiKonfig.GetVorhandeneParserZuFirmenKundenZuweisungenAsync(parser.FirmenKundenId).Result;
                parserFirmenKundenId = (parserZufirmen?.FirstOrDefault(z => z.ParserId == parser.ParserId)?.Id).GetValueOrDefault();
            }
            catch
            {
            }


            // Id falls back to 0 when Parser_FirmenId is null.
            firmaObj = new Ralvitix.ModelsCS.GlobalRalvitixApi.ParserZuFirma()
            {
                Id = parser.Parser_FirmenId.GetValueOrDefault(),
                FirmenId = parser.FirmenId,
                ParserId = parser.ParserId,
                FirmenKundenId = parser.FirmenKundenId,
                ParserFirmenKundenId = parserFirmenKundenId


            };
            return firmaObj;
        }
    }
}
