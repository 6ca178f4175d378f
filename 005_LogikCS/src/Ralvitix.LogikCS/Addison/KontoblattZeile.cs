/*
 * Returns Betrag rounded to two places, multiplied first by 1.07, 1.19 or 1.16 when Kontonummer is
 * 3260, 3272 or 3270. For example, Betrag 100 on 3260 gives 107.00.
 */
using System;

namespace Ralvitix.LogikCS.Addison
{
    public class KontoblattZeile : Ralvitix.AddisonToKK.Models.Addison.KontoBlattZeile
    {
        public decimal Bruttobertag()
        {
            if (Kontonummer == "3260")
            {
                return Math.Round(Betrag * Convert.ToDecimal(1.07), 2);
            }
            else if (Kontonummer == "3272")
            {
                return Math.Round(Betrag * Convert.ToDecimal(1.19), 2);
            }
            else if (Kontonummer == "3270")
            {
                return Math.Round(Betrag * Convert.ToDecimal(1.16), 2);
            }
            else
            {
                // Any other account keeps Betrag and only rounds it.
                return Math.Round(1 * Betrag, 2);
            }

        }


    }
}
