/*
 * Looks up a Kanzlei's name by id through the AKANZLEILib component and maps it to a
 * Models.Kanzlei, passing the Addison credentials to the base class. Any exception yields null.
 */
using Ralvitix.AddisonToKK.Models;
using Ralvitix.AddisonToKK.Models.Addison;
using System;

namespace Ralvitix.AddisonToKK
{
    public class Kanzlei : AddisonBaseConnect
    {

        public Kanzlei(string addisonUser, string addisonPasswort) : base(addisonUser, addisonPasswort)
        {
        }

        /// <summary>
        /// Stammdaten einer Kanzlei
        /// </summary>
        /// <param name="kanzleiId"></param>
        /// <returns></returns>
        public Models.Kanzlei GetKanzlei(int kanzleiId)
        {
            try
            {
                AKANZLEILib.AddKanzleiImp kanzlei = new AKANZLEILib.AddKanzleiImp();
                // Selects the Kanzlei before the field is read from the same instance.
                kanzlei.SetCurrentKanzlei(kanzleiId);
                // Dynamic, so m_Name1 and m_Name2 are resolved only at runtime; a binding error
                // throws and ends in the catch.
                dynamic name = kanzlei[AKANZLEILib.eKanzleiFieldTags.cInstanceName];

                return new Ralvitix.AddisonToKK.Models.Kanzlei()
                {
                    Id = kanzleiId,
                    Name1 = name.m_Name1,
                    Name2 = name.m_Name2                    
                };                
            }
            catch(Exception)
            {
                // Callers must handle null rather than an exception.
                return null;
            }
            
        }

    }
}
