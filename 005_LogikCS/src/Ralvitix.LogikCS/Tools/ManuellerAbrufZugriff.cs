using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Ralvitix.DataCS.ZALLABEX_GLOBAL_API;
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

#nullable disable

namespace Ralvitix.LogikCS.Tools
{
    /// <summary>Fortschritt des manuellen Abrufs (prozent -1 = unbestimmt).</summary>
    public interface IAbrufFortschritt
    {
        void Aktualisieren(int prozent, string text);
    }

    /// <summary>Zuweisungen und Konfiguration der Parser (Ralvitix-Api: <see cref="RalvitixApi.Parser"/>).</summary>
    public interface IManuellerAbrufParserZugriff
    {
        Task<List<ParserZuFirma>> GetVorhandeneParserZuFirmenZuweisungenAsync(long firmenId);
        Task<List<ParserZuFirma>> GetVorhandeneParserZuFirmenKundenZuweisungenAsync(long firmenKundenId);
        Task<List<ParserZuFirma>> GetParserZuFirmenKundenKonfigurationAsync(ParserZuFirma firma);
        Task<ParserZuFirma> SetParserZuFirmenKundenKonfigurationAsync(ParserZuFirma zuweisungFirma);
        /// <summary>Erneuert den OAuth-Token eines Anbieters serverseitig; Status "refresh-fehlgeschlagen" ist ein Fehler.</summary>
        Task<(bool, string)> OAuthTokenErneuernFuerAsync(string anbieter, long firmenKundenId);
    }

    /// <summary>Firmendaten (Ralvitix-Api: <see cref="RalvitixApi.Firmen"/>).</summary>
    public interface IManuellerAbrufFirmenZugriff
    {
        Task<Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen> GetFirmaAsync(long firmenId);
    }

    /// <summary>Globale Parameter (Ralvitix-Api: <see cref="RalvitixApi.KonfigParameter"/>).</summary>
    public interface IManuellerAbrufKonfigZugriff
    {
        Task<GlobalConfig> GetKonfigParameter(string name);
    }

    /// <summary>Registrierung von Import-Dateien und Belegen (Ralvitix-Api: <see cref="RalvitixApi.Warteschlangen"/>).</summary>
    public interface IManuellerAbrufWarteschlangenZugriff
    {
        Task<long> AddApiWarteschlangeAsync(WarteschlangenEintrag eintrag);
        Task<bool> RegisterBelegAsync(WarteschlangenBelege beleg);
    }

    /// <summary>Traegt eine abgerufene Datei mit ihrem Hash in die Warteschlange ein.</summary>
    public static class WarteschlangenRegistrierung
    {
        public static async Task<long> DateienRegistrierenAsync(Ralvitix.ModelsCS.GlobalRalvitixApi.Firmen firma, string dateiPfad, vApiZuFirmenKundenKonfiguration konfiguration,
            IManuellerAbrufWarteschlangenZugriff zugriff, string accountTag, bool testmodus, ILogger logger)
        {
            var eintrag = new WarteschlangenEintrag
            {
                FirmenId = konfiguration?.FirmenId ?? firma.Id,
                KundenId = konfiguration?.FirmenKundenId ?? 0,
                ParserId = konfiguration?.ParserId,
                DateiName = Path.GetFileName(dateiPfad),
                DateiNameOriginal = Path.GetFileName(dateiPfad),
                HashWert = Strings.GetHashFromFile(dateiPfad),
                QuellPfad = Path.GetDirectoryName(dateiPfad),
                AccountTag = accountTag ?? string.Empty,
                IstTest = testmodus
            };
            long id = await zugriff.AddApiWarteschlangeAsync(eintrag).ConfigureAwait(false);
            if (id <= 0) logger?.Log($"Registrierung in der Warteschlange fehlgeschlagen: {dateiPfad}", FehlerArten.Warnung);
            return id;
        }
    }
}
