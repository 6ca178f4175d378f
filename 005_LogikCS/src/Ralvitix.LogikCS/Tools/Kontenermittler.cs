/*
 * Resolves account numbers for one firm client from a property name and a date. A lookup finds the
 * fiscal year that covers the date and the chart of accounts that year names. It then finds the
 * account linked to the property in that chart, and a date-bounded assignment for that account can
 * replace its number. Assignments, properties, client data, master data, charts and each chart's
 * accounts are all loaded once in the constructor and kept in readonly fields, so later lookups
 * make no API calls. When no account is mapped, the code returns one of three fallback numbers
 * chosen by account kind instead of throwing.
 */
using Ralvitix.LogikCS.Tools.Logger;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ralvitix.LogikCS.Tools
{
    public class Kontenermittler
    {
        /// <summary>
        /// These three numbers stand in for a real account when a lookup finds nothing.
        /// GetKontoMitSpezifischemFallback treats any of them as "no specific account", so an
        /// account that really has one of these numbers is handled the same way.
        /// </summary>
        private const int FEHLERKONTO_SACHKONTO = 9999; //Hinweis: Konto für alles, was als Sachkonto gebucht würde
        private const int FEHLERKONTO_DEBITOREN = 69999; //Hinweis: Debitorenkonto / Privatkonto


        private const int FEHLERKONTO_KREDITOR = 99999; //Hinweis: Kreditoren.



        /// <summary>
        /// The string overloads compare these member names, case-insensitively, with
        /// KontenEigenschaft.Name, so renaming a member changes the lookup key. The OSS_, NonOSS_
        /// and NonOSS_Debitor_ members follow the pattern prefix plus two-letter ISO code that the
        /// Propertyname helpers build.
        /// </summary>
        public enum KontoEigenschaft
        {
            AbgeschriebeneForderung,
            Aufwand_KlinikOS_Abrechnungsgebuehr,
            Bank_Amazon_BE,
            Bank_Amazon_ES,
            Bank_Amazon_FR,
            Bank_Amazon_IT,
            Bank_Amazon_NL,
            Bank_Amazon_PL,
            Bank_Amazon_SE,
            Bank_Amazon_TR,
            Bank_Amazon_UK,
            Bank_AmazonDE,
            Bank_AmazonPay,
            Bank_AMEX,
            Bank_Check24,
            Bank_Concardis,
            Bank_ebay,
            Bank_EVO,
            Bank_idealo_de,
            Bank_Kaufland,
            Bank_Klarna,
            Bank_KlinikOS,
            Bank_Kreditkarte,
            Bank_ManoMano_de,
            Bank_ManoMano_fr,
            Bank_Mollie,
            Bank_OTTO,
            Bank_PayPal,
            Bank_Portokasse,
            Bank_Santander_Direktüberweisung,
            Bank_Santander_Kauf_auf_Rechnung,
            Bank_Santander_Ratenkauf,
            Bank_Santander_Ratenkredit,
            Bank_Shopify,
            Bank_Stripe,
            Bank_SumUp,
            BankCardMarket,
            BankEtsy,
            BankPayPalEinkauf,
            Banktransit,
            DE_Erlöse_Frei,
            DE_Erlöse_Halb,
            DE_Erlöse_Voll,
            Erloese_Dropshipping_in_EU,
            Erloese_EU_nach_DE_ohne_OSS,
            Erloese_KlinikOS_19,
            Erloese_KlinikOS_7,
            Erloese_KlinikOS_Heilbehandlung_stfr,
            Erloesminderung_KlinikOS,
            Erlöse_Drittstaat_DE,
            Erlöse_Drittstaat_Drittstaat,
            Erlöse_Drittstaat_EU,
            Erlöse_IGL,
            Erlöse_IGL_EU,
            Erlöse_Im_anderen_EU_Steuerbar,
            Forderungsverlust,
            Gebühren,
            GegenKontoFalscheSteuer,
            KontoFalscheSteuer,
            KlinikOS_Verrechnungsstelle,
            KreditorPayPalEinkauf,
            neue_Sachverhalte,
            NonOSS_AE,
            NonOSS_AI,
            NonOSS_AL,
            NonOSS_AR,
            NonOSS_AU,
            NonOSS_BA,
            NonOSS_BO,
            NonOSS_BR,
            NonOSS_CA,
            NonOSS_CH,
            NonOSS_CL,
            NonOSS_CN,
            NonOSS_CO,
            NonOSS_Debitor_AE,
            NonOSS_Debitor_AI,
            NonOSS_Debitor_AL,
            NonOSS_Debitor_AR,
            NonOSS_Debitor_AU,
            NonOSS_Debitor_BO,
            NonOSS_Debitor_BR,
            NonOSS_Debitor_CH,
            NonOSS_Debitor_CL,
            NonOSS_Debitor_CO,
            NonOSS_Debitor_EG,
            NonOSS_Debitor_ES,
            NonOSS_Debitor_ET,
            NonOSS_Debitor_GB,
            NonOSS_Debitor_GD,
            NonOSS_Debitor_GE,
            NonOSS_Debitor_GP,
            NonOSS_Debitor_GT,
            NonOSS_Debitor_HK,
            NonOSS_Debitor_IN,
            NonOSS_Debitor_IS,
            NonOSS_Debitor_JP,
            NonOSS_Debitor_KR,
            NonOSS_Debitor_KW,
            NonOSS_Debitor_KY,
            NonOSS_Debitor_MC,
            NonOSS_Debitor_MO,
            NonOSS_Debitor_MQ,
            NonOSS_Debitor_MX,
            NonOSS_Debitor_NC,
            NonOSS_Debitor_NZ,
            NonOSS_Debitor_PA,
            NonOSS_Debitor_PF,
            NonOSS_Debitor_PY,
            NonOSS_Debitor_RE,
            NonOSS_Debitor_RS,
            NonOSS_Debitor_SA,
            NonOSS_Debitor_SC,
            NonOSS_Debitor_TH,
            NonOSS_Debitor_TW,
            NonOSS_Debitor_UA,
            NonOSS_Debitor_UK,
            NonOSS_Debitor_XU,
            NonOSS_Debitor_ZA,
            NonOSS_EG,
            NonOSS_ET,
            NonOSS_GB,
            NonOSS_GD,
            NonOSS_GE,
            NonOSS_GP,
            NonOSS_GT,
            NonOSS_HK,
            NonOSS_IL,
            NonOSS_IN,
            NonOSS_IS,
            NonOSS_JP,
            NonOSS_KR,
            NonOSS_KW,
            NonOSS_KY,
            NonOSS_LI,
            NonOSS_MC,
            NonOSS_MO,
            NonOSS_MQ,
            NonOSS_MX,
            NonOSS_NC,
            NonOSS_NO,
            NonOSS_NZ,
            NonOSS_PA,
            NonOSS_PF,
            NonOSS_PY,
            NonOSS_RE,
            NonOSS_RS,
            NonOSS_RU,
            NonOSS_SC,
            NonOSS_SG,
            NonOSS_TH,
            NonOSS_TR,
            NonOSS_TW,
            NonOSS_UA,
            NonOSS_UK,
            NonOSS_US,
            NonOSS_XU,
            NonOSS_ZA,
            OSS_AT,
            OSS_BE,
            OSS_BG,
            OSS_CY,
            OSS_CZ,
            OSS_DE,
            OSS_DK,
            OSS_EE,
            OSS_ES,
            OSS_EU_B2C,
            OSS_FI,
            OSS_FR,
            OSS_GR,
            OSS_HR,
            OSS_HU,
            OSS_IE,
            OSS_IT,
            OSS_LT,
            OSS_LU,
            OSS_LV,
            OSS_MT,
            OSS_NL,
            OSS_PL,
            OSS_PT,
            OSS_RO,
            OSS_SE,
            OSS_SI,
            OSS_SK,
            OSS_XI,
            Paypal_Darlehen,
            Paypal_Einbehalt,
            Schadenersatz,
            sollKonto,
            sollKontoAmazon,
            sollKontoAmazonPay,
            SollkontoBank,
            SollKontoCardMarket,
            sollKontoCheck24,
            sollKontoEbay,
            SollKontoEtsy,
            sollKontoKlarna,
            sollKontoKlinikOS,
            sollKontoKreditkarten,
            SollKontoMollie,
            sollKontoNachname,
            sollKontoOtto,
            sollKontoPaypal,
            sollKontoRealKaufland,
            sollKontoRechnung,
            sollKontoShopify,
            sollKontoStripe,
            sollKontoVorkasse,
            sollKontoZalando,
            Steuer_Dropshipping_in_EU,
            Versandtransit,
            Währungsumrechnung,
            Werbekosten_Plattform,
            WerbungOhneVorsteuer,
            Zahlungen_ohne_Beleg,
        }


        public LoginDaten LoginDaten { get; }
        public long FirmenId { get; private set; }
        public long FirmenKundenId { get; private set; }

        /// <summary>
        /// Loaded in the constructor. Its KundenNummer is needed to fetch the master data, and
        /// GetIglEuKonto reads its IsDatevKanzlei flag.
        /// </summary>
        public FirmenKundenApiReturn FirmenKunde { get; private set; }



        readonly RalvitixApi.Konten kontenApi;
        readonly RalvitixApi.Kontenrahmen kontenrahmenApi;
        readonly RalvitixApi.FirmenKunden firmenKundenApi;
        readonly ILogger logger;
        /// <summary>
        /// Per-account overrides: when the date lies within an entry's optional
        /// GueltigAb/GueltigBis window, its Wert replaces the chart's default number.
        /// </summary>
        readonly List<KontenZuweisung> zuweisungen;
        readonly List<KontenEigenschaft> eigenschaften;
        readonly FirmenKundenStammdatenReturn stammdaten;
        readonly List<Kontenrahmen> kontenrahmen;
        /// <summary>
        /// Keyed by chart name, as exact strings, and filled with one entry per chart in the
        /// constructor. GetKontoByProperty and GetIglEuKonto index it with the Name of a chart
        /// taken from the same list, so the key is always present.
        /// </summary>
        readonly Dictionary<string, List<KontoDatenbank>> kontenNachKontenrahmen;

        public bool IsAkteUnterkontoSplit { get; set; } = false;

        /// <summary>
        /// Every remote call blocks on .Result, and any failure propagates out of the constructor.
        /// The order matters: the master data request needs FirmenKunde.KundenNummer, so the client
        /// must be fetched first.
        /// </summary>
        public Kontenermittler(long firmenId, long firmenKundenId, LoginDaten loginDaten)
        {
            LoginDaten = loginDaten;
            FirmenId = firmenId;
            FirmenKundenId = firmenKundenId;

            kontenApi = new RalvitixApi.Konten(loginDaten);
            kontenrahmenApi = new RalvitixApi.Kontenrahmen(loginDaten);
            firmenKundenApi = new RalvitixApi.FirmenKunden(loginDaten);

            // When there is no entry assembly, the application name uses the fixed fallback text
            // instead of failing on null.
            logger = new ApiLogger(loginDaten)
            {
                Anwendung = "Kontenermittler in " + (Assembly.GetEntryAssembly()?.FullName ?? "unbekanntem Host"),
                Anwender = Environment.UserDomainName + "\\" + Environment.UserName,
                FirmenId = loginDaten.FirmenId
            };

            zuweisungen = kontenApi.GetKontoZuweisungenAsync(firmenId, firmenKundenId).Result;
            eigenschaften = kontenApi.GetAlleKontenEigenschaftenAsync().Result;
            FirmenKunde = firmenKundenApi.GetKundeAsync(firmenKundenId).Result;
            // A null master-data result is replaced by an empty object, so later members do not
            // dereference a null stammdaten.
            stammdaten = firmenKundenApi.GetFirmenKundeStammdatenAsync(firmenId, FirmenKunde.KundenNummer).Result ?? new FirmenKundenStammdatenReturn();
            kontenrahmen = kontenrahmenApi.AsyncGetAlleKontenrahmen().Result;

            kontenNachKontenrahmen = new Dictionary<string, List<KontoDatenbank>>();
            foreach (var rahmen in kontenrahmen)
            {
                // One request is made per chart, so every chart is loaded even if the client's
                // fiscal years use only one. Dictionary.Add throws if two charts share exactly the
                // same name.
                var konten = kontenApi.GetKontenZuKontenrahmenFlachAsync(rahmen.Id).Result;
                kontenNachKontenrahmen.Add(rahmen.Name, konten);
            }
        }

		/// <summary>
		/// Prüft, ob eine KontoEigenschaft mit dem angegebenen Namen existiert.
		/// Nützlich um auf optionale spezifische Properties zu prüfen und ggf. auf generischere Properties auszuweichen.
		/// Groß-/Kleinschreibung wird ignoriert.
		/// </summary>
		public bool HatKontoEigenschaft(string propertyName)
		{
			// Only checks that the property is defined. It does not check that any account in the
			// current chart carries it.
			return eigenschaften.Any(x => string.Equals(x.Name, propertyName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Gibt das Konto der spezifischen Property zurück. Existiert diese nicht (oder liefert das Mittler-
		/// Fehlerkonto), wird stattdessen das Konto der generischeren Fallback-Property ermittelt.
		/// <paramref name="warSpezifisch"/> zeigt, ob die spezifische Property ein eigenes Konto hatte.
		/// </summary>
		// Bubble-Up: spezifische Property (z.B. OSS_DE) liefert ein Fehlerkonto -> generische Property
		// (z.B. OSS_EU_B2C).
		public int GetKontoMitSpezifischemFallback(string spezifischeProperty, string generischeProperty, DateTime datum, out bool warSpezifisch)
		{
			// Checking existence first avoids the ArgumentException that GetKontoByProperty throws
			// for an undefined name. Example: OSS_DE is defined but has no account in SKR04, so
			// 9999 comes back, warSpezifisch becomes false, and the OSS_EU_B2C account is returned
			// instead.
			int konto = HatKontoEigenschaft(spezifischeProperty) ? GetKontoByProperty(spezifischeProperty, datum) : 0;
			bool istFehlerkonto = konto == FEHLERKONTO_SACHKONTO
				|| konto == FEHLERKONTO_DEBITOREN
				|| konto == FEHLERKONTO_KREDITOR;
			// A result of 0 also counts as not specific. The generic property is looked up without
			// an existence check, so it throws if it is undefined.
			warSpezifisch = konto != 0 && !istFehlerkonto;
			return warSpezifisch ? konto : GetKontoByProperty(generischeProperty, datum);
		}

		public bool HatWirtschaftsjahr(DateTime datum)
        {
            // The date part only is compared, and both bounds are inclusive. A year from 01.01 to
            // 31.12 matches 31.12 at 23:59.
            return stammdaten.FirmenKundenStammdatenWirtschaftsjahre.Any(x => x.Start <= datum.Date && x.Ende >= datum.Date);
        }

        /// <summary>Das Wirtschaftsjahr des Datums oder null</summary>
        public WirtschaftsjahrReturn Wirtschaftsjahr(DateTime datum)
        {
            // If fiscal years overlap, the first one in the master-data list wins.
            return stammdaten.FirmenKundenStammdatenWirtschaftsjahre.FirstOrDefault(x => x.Start <= datum.Date && x.Ende >= datum.Date);
        }

        

        /// <summary>
        /// Spezifizieren Sie die PropertyName der Kontoeigenschaft, die Sie nachschlagen möchten.
        /// Ermittelt mittels den Firmen- und Kundenstammdaten
        /// Selbst, welches das aktuelle Wirtschaftsjahr ist, und aus welchem Kontenrahmen folglich
        /// Das Konto genommen werden soll.
        /// </summary>
        public int GetKontoByProperty(string property, DateTime datum)
        {
            // Ein versehentlicher Doppelanlegen-Zustand in der DB (mehrere KontenEigenschaft-Einträge mit
            // demselben Namen) kann sonst je nach Reihenfolge zu unterschiedlichen Ergebnissen führen.
            // Hier wird der erste Treffer verwendet und eine vorhandene Dublette explizit protokolliert.
            var kontenEigenschaften = eigenschaften
                .Where(x => string.Equals(x.Name, property, StringComparison.OrdinalIgnoreCase))
                .ToList();

            // Unknown names throw here. The country helpers below check for existence first and
            // return a fallback account instead.
            if (kontenEigenschaften.Count == 0)
                throw new ArgumentException($"Die Kontoeigenschaft mit dem PropertyName '{property}' ist nicht definiert.");

            if (kontenEigenschaften.Count > 1)
                logger?.Log(
                    $"WARNUNG: KontenEigenschaft '{property}' ist {kontenEigenschaften.Count}x in der DB vorhanden (IDs: {string.Join(", ", kontenEigenschaften.Select(e => e.Id))}). Erster Eintrag (Id={kontenEigenschaften[0].Id}) wird verwendet.",
                    FehlerArten.Warnung);

            var eigenschaft = kontenEigenschaften[0];

            // A date outside every fiscal year makes the whole lookup throw. It does not return a
            // fallback account.
            var wirtschaftsjahr = stammdaten.FirmenKundenStammdatenWirtschaftsjahre.FirstOrDefault(x => x.Start <= datum.Date && x.Ende >= datum.Date)
                ?? throw new ArgumentException($"Es konnte kein Wirtschaftsjahr fuer das Datum {datum.Date.ToShortDateString()} ermittelt werden.");

			// Kontenrahmen wird hier als SKR-Nummer (03/04) erwartet und über den Namen "SKRnn" gesucht.
			// Existiert kein Kontenrahmen mit diesem Namen, wird als Fallback nach Id gesucht.
			var kontenrahmenNameKandidat = $"SKR{wirtschaftsjahr.Kontenrahmen:00}";
			// Example: Kontenrahmen 4 formats as "SKR04". Two charts whose names differ only in
			// case would make SingleOrDefault throw InvalidOperationException here.
			Kontenrahmen kontenrahmen = this.kontenrahmen.SingleOrDefault(x => string.Equals(x.Name, kontenrahmenNameKandidat, StringComparison.OrdinalIgnoreCase));

			if (kontenrahmen == null)
			{
				// Example: a value of 17 gives "SKR17". If no chart has that name, the chart with
				// Id 17 is used and a warning is logged.
				kontenrahmen = this.kontenrahmen.SingleOrDefault(x => x.Id == wirtschaftsjahr.Kontenrahmen);

				if (kontenrahmen != null)
				{
					// Kein bekannter SKR-Name, aber ein Kontenrahmen mit dieser Id existiert trotzdem
					// -- Id-Fallback greift: kein Abbruch, nur Warnung ins Log.
					logger?.Log(
						$"Kontenrahmen-Wert {wirtschaftsjahr.Kontenrahmen} im Wirtschaftsjahr {wirtschaftsjahr.Id} ist keine SKR-Nummer, sondern eine Id. Aufgeloest per Id-Fallback zu '{kontenrahmen.Name}'.",
						FehlerArten.Warnung);
				}
			}

			if (kontenrahmen == null)
				throw new ArgumentException($"Unbekannter Kontenrahmen mit ID {wirtschaftsjahr.Kontenrahmen}");


            // Nicht per SingleOrDefault! Mehrere Konten dürfen dieselbe KontoEigenschaft haben;
            // SingleOrDefault würde hier werfen.
            var moeglicheKonten = kontenNachKontenrahmen[kontenrahmen.Name]
                .Where(x => x.KontoEigenschaftId == eigenschaft.Id)
                .ToList();

            if (moeglicheKonten.Count > 1)
                logger?.Log(
                    $"WARNUNG: {moeglicheKonten.Count} Konten mit KontoEigenschaftId={eigenschaft.Id} ('{property}') im Kontenrahmen '{kontenrahmen.Name}' (IDs: {string.Join(", ", moeglicheKonten.Select(k => k.Id))}). Erster Eintrag wird verwendet.",
                    FehlerArten.Warnung);

            // The first account in the order returned by the API is used.
            var konto = moeglicheKonten.FirstOrDefault();


            if (konto == null)
            {
                // The fallback follows the property's account kind. Example: a property of kind
                // "Debitoren-Konten" with no account returns 69999, and any unrecognised kind
                // falls back to 9999.
                var ergebnis = eigenschaft.KontoArt.Bezeichnung switch
                {
                    "Sachkonten" => FEHLERKONTO_SACHKONTO,
                    "Debitoren-Konten" => FEHLERKONTO_DEBITOREN,
                    "Kreditoren-Konten" => FEHLERKONTO_KREDITOR,
                    _ => FEHLERKONTO_SACHKONTO
                };

                logger.Log($"Konnte kein Konto mit dem PropertyName '{property}' in {kontenrahmen.Name} finden. Gebe stattdessen Fehlerkonto {ergebnis} zurueck.", FehlerArten.InterneLogikFehler);
                return ergebnis; //Als Temporäre Notlösung.
            }

            // The first assignment whose window contains the date wins, and missing bounds are
            // open-ended. Example: GueltigAb 01.01.2023 with no GueltigBis, and the date
            // 05.03.2024, returns the assignment's Wert instead of konto.Wert.
            var zuweisungen = this.zuweisungen.Where(x => x.KontenId == konto.Id);

            foreach (var zuweisung in zuweisungen)
            {
                if (datum.Date >= (zuweisung.GueltigAb ?? DateTime.MinValue) && datum.Date <= (zuweisung.GueltigBis ?? DateTime.MaxValue))
                {
                    return zuweisung.Wert;
                }
            }


            // With no matching assignment, the chart's default number for the account is returned.
            return konto.Wert;
        }

        /// <summary>
        /// Goes through ToString, so the enum member name must match the stored property name,
        /// ignoring case.
        /// </summary>
        public int GetKontoByProperty(KontoEigenschaft eigenschaft, DateTime datum)
        {
            return GetKontoByProperty(eigenschaft.ToString(), datum);
        }

        /// <summary>
        /// Indexer shorthand, so callers can write k["Gebühren", datum] with the same exceptions
        /// and fallbacks as GetKontoByProperty.
        /// </summary>
        public int this[string property, DateTime datum]
        {
            get
            {
                return GetKontoByProperty(property, datum);
            }
        }

        /// <summary>
        /// Same lookup by enum member, for example k[KontoEigenschaft.Bank_PayPal, datum].
        /// </summary>
        public int this[KontoEigenschaft eigenschaft, DateTime datum]
        {
            get
            {
                return GetKontoByProperty(eigenschaft.ToString(), datum);
            }
        }


        /// <summary>
        /// The existence check decides the fallback only by whether the property is defined. If
        /// OSS_xx is defined but has no account in the chart, GetKontoByProperty returns its
        /// fallback account and OSS_EU_B2C is not tried.
        /// </summary>
        public int GetOssKonto(Land land, DateTime datum)
        {
            var eigenschaftName = GetOssKontoPropertyname(land);

            if (eigenschaften.Any(x => string.Equals(x.Name, eigenschaftName, StringComparison.OrdinalIgnoreCase)))
            {
                return GetKontoByProperty(eigenschaftName, datum);
            }
            else
            {
                // Fallback: Wenn spezifisches Land-Konto nicht existiert, nutze OSS_EU_B2C
                var fallbackName = KontoEigenschaft.OSS_EU_B2C.ToString();
                if (eigenschaften.Any(x => string.Equals(x.Name, fallbackName, StringComparison.OrdinalIgnoreCase)))
                {
                    return GetKontoByProperty(fallbackName, datum);
                }

                // Reached only when neither the country property nor OSS_EU_B2C is defined.
                return FEHLERKONTO_SACHKONTO; //Hinweis: Konto für alles, was als Sachkonto gebucht würde
            }
        }

        public static string GetOssKontoPropertyname(Land land)
        {
            // Example: IsoCode2 "FR" gives "OSS_FR", which matches the enum member of that name.
            return $"OSS_{land.IsoCode2}";
        }


        /// <summary>
        /// Unlike the OSS variant, there is no generic fallback: an undefined NonOSS_ property
        /// returns 9999 at once.
        /// </summary>
        public int GetNonOssKonto(Land land, DateTime datum)
        {
            var eigenschaftName = GetNonOssKontoPropertyname(land);

            if (eigenschaften.Any(x => string.Equals(x.Name, eigenschaftName, StringComparison.OrdinalIgnoreCase)))
            {
                return GetKontoByProperty(eigenschaftName, datum);
            }
            else
            {
                return FEHLERKONTO_SACHKONTO; //Hinweis: Konto für alles, was als Sachkonto gebucht würde
            }
        }


        public static string GetNonOssKontoPropertyname(Land land)
        {
            return $"NonOSS_{land.IsoCode2}";
        }


        /// <summary>
        /// Same pattern as GetNonOssKonto, but the fallback is the debtor account 69999, since
        /// these properties stand for debtor accounts.
        /// </summary>
        public int GetNonOssDebitorKonto(Land land, DateTime datum)
        {
            var eigenschaftName = GetNonOssDebitorKontoPropertyname(land);

            if (eigenschaften.Any(x => string.Equals(x.Name, eigenschaftName, StringComparison.OrdinalIgnoreCase)))
            {
                return GetKontoByProperty(eigenschaftName, datum);
            }
            else
            {
                return FEHLERKONTO_DEBITOREN; //Hinweis: Konto für alles, was als Debitorenkonto gebucht würde
            }
        }

        public static string GetNonOssDebitorKontoPropertyname(Land land)
        {
            // Example: IsoCode2 "CH" gives "NonOSS_Debitor_CH".
            return $"NonOSS_Debitor_{land.IsoCode2}";
        }


        /// <summary>
        /// Repeats the GetKontoByProperty steps with different rules. Duplicate Erlöse_IGL_EU
        /// properties or overlapping fiscal years make SingleOrDefault throw instead of logging a
        /// warning. Several matching accounts are resolved silently to the first one. A missing
        /// account returns 9999 without a log entry.
        /// </summary>
        public int GetIglEuKonto(DateTime datum)
        {
            var iglEuEigenschaft = eigenschaften
                .SingleOrDefault(x => string.Equals(x.Name, KontoEigenschaft.Erlöse_IGL_EU.ToString(), StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException($"KontoEigenschaft {KontoEigenschaft.Erlöse_IGL_EU} ist nicht definiert.");

            var wirtschaftsjahr = stammdaten.FirmenKundenStammdatenWirtschaftsjahre
                .SingleOrDefault(x => x.Start <= datum.Date && x.Ende >= datum.Date)
                ?? throw new ArgumentException($"Kein Wirtschaftsjahr für {datum.Date.ToShortDateString()}.");

			// Kontenrahmen-Name wird als SKR-Nummer erwartet (wie in GetKontoByProperty), mit Id-Fallback.
			var kontenrahmenNameKandidatIgl = $"SKR{wirtschaftsjahr.Kontenrahmen:00}";
			// When the chart is found by Id, no warning is logged here, unlike in
			// GetKontoByProperty.
			var kontenrahmen = this.kontenrahmen.SingleOrDefault(x => string.Equals(x.Name, kontenrahmenNameKandidatIgl, StringComparison.OrdinalIgnoreCase))
				?? this.kontenrahmen.SingleOrDefault(x => x.Id == wirtschaftsjahr.Kontenrahmen)
				?? throw new ArgumentException($"Unbekannter Kontenrahmen {wirtschaftsjahr.Kontenrahmen}.");


            var konto = kontenNachKontenrahmen[kontenrahmen.Name]
                .FirstOrDefault(x => x.KontoEigenschaftId == iglEuEigenschaft.Id);

            if (konto != null)
            {
                // Overrides for the Erlöse_IGL_EU account are checked before the DATEV branch
                // below, so a matching assignment wins for every client.
                foreach (var zuweisung in zuweisungen.Where(x => x.KontenId == konto.Id))
                {
                    if (datum.Date >= (zuweisung.GueltigAb ?? DateTime.MinValue) &&
                        datum.Date <= (zuweisung.GueltigBis ?? DateTime.MaxValue))
                    {
                        return zuweisung.Wert;
                    }
                }

                // For clients flagged IsDatevKanzlei, the Erlöse_IGL account is used through the
                // full lookup, including its own assignments. A null FirmenKunde counts as not
                // flagged.
                return FirmenKunde?.IsDatevKanzlei == true
                    ? GetKontoByProperty(KontoEigenschaft.Erlöse_IGL, datum)
                    : konto.Wert;
            }

            // Reached when the chart has no account for Erlöse_IGL_EU. The sachkonto fallback is
            // used here whatever the property's account kind.
            return FEHLERKONTO_SACHKONTO;
        }
    }
}
