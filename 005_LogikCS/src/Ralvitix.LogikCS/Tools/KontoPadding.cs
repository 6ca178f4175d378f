/*
 * Right-pads numeric account numbers with zeros to a target length, optionally splitting a
 * four-digit suffix after a dot into two base digits and a two-digit sub-account; WirksamerWert
 * chooses length and split by account kind.
 */
namespace Ralvitix.LogikCS.Tools
{
    public static class KontoPadding
    {
        public const string ArtDebitoren = "Debitoren-Konten";
        public const string ArtKreditoren = "Kreditoren-Konten";

        public static string Padde(string konto, int zielLaenge, bool unterkontoSplit)
        {
            if (string.IsNullOrEmpty(konto)) return konto;

            string unterkonto = string.Empty;
            int dotIdx = konto.IndexOf('.');
            if (dotIdx >= 0)
            {
                string basis = konto.Substring(0, dotIdx);
                string rest = konto.Substring(dotIdx + 1);
                // Only a four-digit numeric suffix is split, e.g. "1234.5678" gives base "123456"
                // and sub-account "78"; any other suffix is dropped.
                if (unterkontoSplit && rest.Length == 4 && long.TryParse(rest, out _))
                {
                    konto = basis + rest.Substring(0, 2);
                    unterkonto = rest.Substring(2);
                }
                else
                {
                    konto = basis;
                }
            }

            // Non-numeric bases come back unpadded, with any sub-account reattached.
            if (!long.TryParse(konto, out _))
                return unterkonto.Length > 0 ? konto + "." + unterkonto : konto;

            // With splitting on, a base one short of the target pads two further, e.g. "123" with
            // target 4 becomes "12300".
            int effektiveLaenge = (unterkontoSplit && konto.Length == zielLaenge - 1)
                                  ? zielLaenge + 1
                                  : zielLaenge;

            if (konto.Length < effektiveLaenge)
                konto = konto.PadRight(effektiveLaenge, '0');

            return unterkonto.Length > 0 ? konto + "." + unterkonto : konto;
        }

        public static string WirksamerWert(int wert, int sachkontoLaenge,
                                           bool istPersonenkonto, bool akteUnterkontoSplit)
        {
            if (istPersonenkonto)
                return Padde(wert.ToString(), sachkontoLaenge + 1, true);
            return Padde(wert.ToString(), sachkontoLaenge, akteUnterkontoSplit);
        }
    }
}
