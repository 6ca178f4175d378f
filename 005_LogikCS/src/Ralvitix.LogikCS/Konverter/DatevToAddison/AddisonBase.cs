/*
 * Shared base for the DATEV-to-Addison converters. It keeps the container and, on construction,
 * replaces the default 13b tax keys with a list read from a configuration parameter.
 * SetBelegeToDokumenteSystem sends the booking records to the firm's document system. It accepts
 * only the Buchungsstapel format and system ids 1 and 2.
 */
using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.Konverter.DatevToAddison
{
    public abstract class AddisonBase
    {
        public Container Daten = new Container();
        /// <summary>
        /// Wird über die Konfig-Parameter geladen.
        /// <br>Steuerschlüssel 13b Liste separiert mit ";"</br>
        /// </summary>
        protected string[] _steuerschluessel13b
        {
            get; set;
        } = new string[] { "506", "507", "94" };
        public AddisonBase(Container daten)
        {
            this.Daten = daten;
            var cpr = new RalvitixApi.KonfigParameter(Daten.Anwender.LoginDaten);
            // Waits synchronously on the lookup through .Result; a value such as "506;507" becomes
            // ["506","507"].
            this._steuerschluessel13b = cpr.GetKonfigParameter("Steuerschluessel13b").Result.Wert.Split(';');
        }

        protected void SetBelegeToDokumenteSystem()
        {
            // With no booking records the method returns before the format and system checks, so
            // unsupported settings raise no error.
            if (Daten.AddisonBuchungssaetze.Count == 0) return;
            var dsys = Daten.Anwender.Firma.DokumentSoftware;
            switch (Daten.DatevHeader.Formatname)
            {
                case DatevFormatName.Buchungsstapel:
                    break;
                default:
                    {
                        throw new NotImplementedException($"{Daten.DatevHeader.Formatname} nicht angelegt in " + "SetBelegeToDokumenteSystem()" );
                    }        
            }
            // Id 1 needs no transfer, id 2 sends to DocuWare, and any other id throws.
            switch (dsys.Id)
            {
                case 1:
                    break;
                case 2: // DocuWareAPI
                    {
                        // The connection URL is checked before the client is built, so an
                        // unreachable host fails with its address in the message.
                        if (!Tools.NetzwerkUndComputer.CheckUrl(dsys.DokumentenSoftwareVerbindung)) throw new Exception($"{dsys.DokumentenSoftwareVerbindung} nicht erreichbar.");
                        var dw = new DokuWare.DocuWareAPI(new Uri(dsys.DokumentenSoftwareVerbindung), dsys.DokumentenSoftwareLogin, dsys.DokumentenSoftwarePasswort, dsys.DokumentenSoftwareArchivName,dsys.DokumentenSoftwareOrganisationsName);
                        // If the connection is not established, the method returns without an
                        // error and no records are sent.
                        if (dw.isConnected)
                        {
                            // Passing by ref lets ErzeugeBelege change or replace the container
                            // this instance holds.
                            dw.ErzeugeBelege(ref Daten);
                        }
                    } break;
                default:
                    {
                        throw new NotImplementedException($"Dokumenten-System mit der Id {dsys.Id}, Name \"{dsys.Name}\" nicht angelegt in " + "SetBelegeToDokumenteSystem()");
                    }
            }
        }

    }
}
