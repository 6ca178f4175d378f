/*
 * Loads countries together with their tax rates and federal states, and normalises each loaded
 * row. The ISO code is upper-cased, tax rates are put newest end date first, and account numbers
 * become strings with fixed fallbacks. A single country is resolved by name or synonym, by ISO or
 * Addison tax code, or by Id, and every one of these lookups reloads the full list. EU countries
 * come from a separate query that skips this post-processing.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.ModelsCS.Schnittstellen;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace Ralvitix.LogikCS.DataBaseLogik
{
    public class Laender : DataBase, IDataBaseLogik
    {
        public Laender() : base() { }

        public Laender(Umgebung env) : base (env) { }

        public List<DataCS.ZALLABEX.Laender> GetAlleLaender()
        {
            // Both nameof expressions yield the path text "LaenderSteuersaetze", so the tax rates
            // and Bundeslaender are loaded eagerly in this one query.
            var laender = _dbContext.Laender
                .Include(nameof(Ralvitix.DataCS.ZALLABEX.LaenderSteuersaetze))
                .Include(nameof(Bundeslaender))
                .Include(nameof(DataCS.ZALLABEX.Laender.LaenderSteuersaetze))
                .OrderBy(x => x.Name)
                .ToList();
            foreach (var land in laender)
            {
                // These edits change the loaded entities themselves, not copies.
                land.Iso = land.Iso.ToUpper();
                // The tax rate with the latest DatumBis comes first.
                land.LaenderSteuersaetze = land.LaenderSteuersaetze.OrderByDescending(x => x.DatumBis).ToList();
                // A null account number falls back to the string "9999" for both SKR03 and SKR04.
                if(land.OssSKR03 != null)
                {
                    land.AddUnterKontoNummerSkr3 = land.OssSKR03.ToString();
                } else
                {
                    land.AddUnterKontoNummerSkr3 = "9999";
                }
                if(land.OssSKR04 != null)
                {
                    land.AddUnterKontoNummerSkr4 = land.OssSKR04.ToString();
                } else
                {
                    land.AddUnterKontoNummerSkr4 = "9999";
                }
                // The non-OSS fallbacks differ per chart of accounts: "8120" for SKR03 and "4120"
                // for SKR04.
                if (land.NonOssUnterkontoSKR03 != null)
                {
                    land.AddUnterkontoNummerNonOssSkr3 = land.NonOssUnterkontoSKR03.ToString();
                }
                else
                {
                    land.AddUnterkontoNummerNonOssSkr3 = "8120";
                }
                if (land.NonOssUnterkontoSKR04 != null)
                {
                    land.AddUnterkontoNummerNonOssSkr4 = land.NonOssUnterkontoSKR04.ToString();
                }
                else
                {
                    land.AddUnterkontoNummerNonOssSkr4 = "4120";
                }
            }
            return laender;
        }

        public DataCS.ZALLABEX.Laender GetLand(string laenderName)
        {
            // The Name comparison is case-sensitive. SingleOrDefault throws if more than one
            // country matches by name or synonym.
            return GetAlleLaender().SingleOrDefault(x => x.Name == laenderName || (x.Synonyme != null && x.Synonyme.Contains(laenderName)));
        }

        /// <summary>
        /// A call with one string argument binds to GetLand(string laenderName), because C# prefers
        /// the overload that needs no default filled in. This ISO lookup is reached only when a
        /// second argument is passed.
        /// </summary>
        public DataCS.ZALLABEX.Laender GetLand(string isoKuerzel, string irgendwas = "")
        {
            // Turning null into an empty string keeps ToLower from throwing, so only a country
            // with an empty code could match.
            if(isoKuerzel == null)
            {
                isoKuerzel = string.Empty;
            }
            // Both sides are lower-cased, so "de" matches a stored "DE".
            var land = GetAlleLaender().SingleOrDefault(x => x.Iso.ToLower() == isoKuerzel.ToLower());
            if(land == null)
            {
                // If no ISO code matches, the Addison tax code is tried next, with a second full
                // reload.
                land = GetAlleLaender().SingleOrDefault(x => x.LaenderkuerzelAddisonSteuerlich != null && x.LaenderkuerzelAddisonSteuerlich.ToLower() == isoKuerzel.ToLower());
            }
            return land;
        }

        public DataCS.ZALLABEX.Laender GetLand(long id)
        {
            return GetAlleLaender().SingleOrDefault(x => x.Id == id);
        }

        public List<DataCS.ZALLABEX.Laender> GetAlleEuLaender()
        {
            // No includes and no normalisation here, so Iso and the Add* fields keep their stored
            // values.
            return _dbContext.Laender.Where(x => x.EuLand == true).OrderBy(x => x.Name).ToList();
        }
    }
}
