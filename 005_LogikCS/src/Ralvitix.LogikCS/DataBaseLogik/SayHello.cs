/*
 * Stores and reads data for a ticket feature: categories, tickets with attached files and message
 * traffic, general messages, links from users to tickets, messages and categories, and a log of
 * events. All methods share the one context from DataBase, so an entity read by one call stays
 * tracked and a later SaveChanges writes changes made to it. Several writes also log an event
 * through SetSayHelloEvent, which saves on its own before the caller's main change is saved.
 * Actions are found by name through GetSayHelloAktion, and a name with no matching row makes the
 * following .Id throw NullReferenceException.
 */
using Ralvitix.DataCS.ZALLABEX;
using Ralvitix.ModelsCS.Schnittstellen;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;


namespace Ralvitix.LogikCS.DataBaseLogik
{
    public class SayHello : DataBase, IDataBaseLogik
    {
        /// <summary>
        /// Without an argument the context is built for Umgebung.PRODUCTION.
        /// </summary>
        public SayHello() : base(Ralvitix.DataCS.ZALLABEX.Umgebung.PRODUCTION)
        {
        }
        public SayHello(
            Ralvitix.DataCS.ZALLABEX.Umgebung env) :
            base(env)
        {
        }
        public List<SayHelloKategorien> GetAlleKategorien()
        {
            return _dbContext.SayHelloKategorien.OrderBy(x => x.KategorieName).ToList();
        }
        public object GetKategorie(long kategorieId)
        {
            // SingleOrDefault gives null when no category has the Id and throws if more than one
            // does.
            return _dbContext.SayHelloKategorien.SingleOrDefault(x => x.Id == kategorieId);
        }
        public long SetHauptTicket(SayHelloTickets Ticket)
        {
            // Copies only these seven fields into a fresh entity, so the argument's Id and
            // navigation properties are not inserted; the Id returned is read from the new entity
            // after SaveChanges.
            var neuesTicket = new SayHelloTickets
            {
                AnwenderId = Ticket.AnwenderId,
                SayHelloKategorieId = Ticket.SayHelloKategorieId,
                Datum = Ticket.Datum,
                NachrichtRtfFormat = Ticket.NachrichtRtfFormat,
                Nachricht = Ticket.Nachricht,
                Erledigt = Ticket.Erledigt,
                BearbeiterId = Ticket.BearbeiterId
            };
            _dbContext.SayHelloTickets.Add(neuesTicket);
            _dbContext.SaveChanges();
            return neuesTicket.Id;
        }
        public List<SayHelloNachrichten> GetAlleNachrichten()
        {
            return _dbContext.SayHelloNachrichten.ToList();
        }

        public long SetNachricht(SayHelloNachrichten Nachricht)
        {
            // Loads every message and matches the Id in memory; if a message with that Id exists
            // it is left unchanged and 0 is returned, so callers tell an insert (new Id) from a
            // no-op.
            var vorhandeneNachricht = GetAlleNachrichten().Where(x => x.Id == Nachricht.Id).FirstOrDefault();
            if (vorhandeneNachricht == null)
            {
                var neueNachricht = new SayHelloNachrichten
                {
                    AnwenderId = Nachricht.AnwenderId,
                    Nachricht = Nachricht.Nachricht,
                    NachrichtRtfFormat = Nachricht.NachrichtRtfFormat,
                    Datum = Nachricht.Datum,
                    TeamId = Nachricht.TeamId
                };
                _dbContext.SayHelloNachrichten.Add(neueNachricht);
                _dbContext.SaveChanges();
                return neueNachricht.Id;
            }
            else
            {
                return 0;
            }
        }

        public List<Anwender_SayHelloNachrichten> GetAnwender_SayHelloNachrichten(long AnwenderId)
        {
            return _dbContext.Anwender_SayHelloNachrichten.Where(x => x.AnwenderId == AnwenderId).ToList();
        }

        public long SetAnwender_SayHelloNachrichten(long AnwenderId, long NachrichtId)
        {
            // Inserts a user-message link only once per pair; a repeat call with the same pair
            // returns 0. The & on two bools evaluates both sides and gives the same result as &&.
            var vorhandeneAnwender_SayHelloNachricht = _dbContext.Anwender_SayHelloNachrichten.Where(x => x.AnwenderId == AnwenderId & x.SayHelloNachrichtId == NachrichtId).FirstOrDefault();
            if (vorhandeneAnwender_SayHelloNachricht == null)
            {
                var neueAnwender_SayHelloNachricht = new Anwender_SayHelloNachrichten
                {
                    AnwenderId = AnwenderId,
                    SayHelloNachrichtId = NachrichtId
                };
                _dbContext.Anwender_SayHelloNachrichten.Add(neueAnwender_SayHelloNachricht);
                _dbContext.SaveChanges();
                return neueAnwender_SayHelloNachricht.Id;
            }
            else
            {
                return 0;
            }
        }

        public object SetDateiZuHauptTicket(SayHelloDateien dateiAngaben)
        {
            // All three checks run before anything is added, so an invalid argument throws a plain
            // Exception and leaves the context untouched; success returns a boxed true.
            if (dateiAngaben.SayHelloTicketId == 0)
                throw new Exception("Keine Ticket-Id angegeben");
            if (string.IsNullOrEmpty(dateiAngaben.DateiName))
                throw new Exception("Kein Datei-Name angegeben");
            if (dateiAngaben.DateiInhalt == null)
                throw new Exception("Kein Datei-Inhalt vorhanden");

            var neueDatei = new SayHelloDateien
            {
                DateiInhalt = dateiAngaben.DateiInhalt,
                DateiName = dateiAngaben.DateiName,
                SayHelloTicketId = dateiAngaben.SayHelloTicketId
            };

            _dbContext.SayHelloDateien.Add(neueDatei);
            _dbContext.SaveChanges();

            return true;
        }

        public List<SayHelloTickets> GetAlleHauptTickets()
        {
            // Eager-loads message traffic, files and category for every ticket, newest Datum
            // first; GetHauptTicket and GetHauptTicketsFromAnwender then filter this full list in
            // memory.
            return _dbContext.SayHelloTickets.Include("SayHelloNachrichtenVerkehr").Include("SayHelloDateien").Include("SayHelloKategorien").OrderByDescending(x => x.Datum).ToList();
        }

        public List<Anwender_SayHelloTickets> GetAlleAnwender_SayHelloTickets()
        {
            return _dbContext.Anwender_SayHelloTickets.Include("Anwender").Include("SayHelloTickets").OrderBy(x => x.Id).ToList();
        }

        public List<Anwender_SayHelloTickets> GetAnwender_SayHelloTickets(long AnwenderId)
        {
            // Loads all links together with user and ticket, then keeps the user's rows in memory.
            return GetAlleAnwender_SayHelloTickets().Where(x => x.AnwenderId == AnwenderId).ToList();
        }

        public bool SetAnwender_SayHelloTickets(long AnwenderId, long TicketId)
        {
            // Returns false without writing when the pair is already linked, true after inserting
            // it.
            var vorhandeneAnwender_Ticket = GetAlleAnwender_SayHelloTickets().Where(x => x.AnwenderId == AnwenderId & x.SayHelloTicketId == TicketId).FirstOrDefault();
            if (vorhandeneAnwender_Ticket == null)
            {
                var neueAnwender_Ticket = new Anwender_SayHelloTickets
                {
                    AnwenderId = AnwenderId,
                    SayHelloTicketId = TicketId
                };
                _dbContext.Anwender_SayHelloTickets.Add(neueAnwender_Ticket);
                _dbContext.SaveChanges();
            }
            else
            {
                return false;
            }


            return true;
        }

        public bool SetTicketBearbeiterID(long TicketId, long? AnwenderID)
        {
            // The ticket comes back tracked, so setting BearbeiterId further down and calling
            // SaveChanges updates it.
            var vorhandesHauptTicket = GetHauptTicket(TicketId);

            if (vorhandesHauptTicket == null)
            {
                return false;
            }
            else
            {
                var neuesEvent = new SayHelloEvents
                {
                    EventDatum = DateTime.Now,
                    TicketId = TicketId,
                    Status = true
                };

                // A non-null AnwenderID logs a takeover by that user; null logs a release credited
                // to the current Bearbeiter, and the cast throws InvalidOperationException if the
                // ticket has no Bearbeiter.
                if (AnwenderID != null)
                {
                    neuesEvent.AnwenderId = (long)AnwenderID;
                    neuesEvent.AktionId = GetSayHelloAktion("Übernommen").Id;
                }
                else
                {
                    neuesEvent.AnwenderId = (long)vorhandesHauptTicket.BearbeiterId;
                    neuesEvent.AktionId = GetSayHelloAktion("Freigegeben").Id;
                }

                // SetSayHelloEvent saves the event first, so if the second SaveChanges fails the
                // event stays logged while the Bearbeiter is unchanged.
                SetSayHelloEvent(neuesEvent);


                vorhandesHauptTicket.BearbeiterId = AnwenderID;
                _dbContext.SaveChanges();
                return true;
            }

        }

        public SayHelloTickets GetHauptTicket(long TicketID)
        {
            return GetAlleHauptTickets().Where(x => x.Id == TicketID).SingleOrDefault();
        }

        public List<SayHelloTickets> GetHauptTicketsFromAnwender(long AnwenderID)
        {
            // Keeps a ticket if the user is assigned to its category or created it. The
            // non-short-circuit | runs the category lookup, one query per ticket, even when the
            // creator already matches.
            return GetAlleHauptTickets().Where(x => GetAnwender_SayHelloKategorie(AnwenderID, x.SayHelloKategorieId) != null | x.AnwenderId == AnwenderID).ToList();
        }

        public bool SetAnwender_SayHelloKategorie(Anwender_SayHelloKategorien Anwender_Kategorie)
        {
            // Adds the caller's own entity object only when the pair is absent; true is returned
            // either way.
            if (_dbContext.Anwender_SayHelloKategorien.Where(x => x.AnwenderId == Anwender_Kategorie.AnwenderId & x.SayHelloKategorieId == Anwender_Kategorie.SayHelloKategorieId).Count() == 0)
            {
                _dbContext.Anwender_SayHelloKategorien.Add(Anwender_Kategorie);
                _dbContext.SaveChanges();
            }
            return true;
        }

        public bool DropAnwender_SayHelloKategorie(long AnwenderID, long KategorieID)
        {
            // Loads every link before filtering in memory and removes only the first match; false
            // means no link existed.
            var Anwender_Kategorien = _dbContext.Anwender_SayHelloKategorien.ToList().Where(x => x.AnwenderId == AnwenderID & x.SayHelloKategorieId == KategorieID);

            if (Anwender_Kategorien.Count() == 0)
            {
                return false;
            }
            else
            {
                _dbContext.Anwender_SayHelloKategorien.Remove(Anwender_Kategorien.First());
                _dbContext.SaveChanges();
                return true;
            }
        }

        public bool ToggleTicketsErledigt(SayHelloTickets Ticket, bool Erledigt)
        {
            var vorhandesTicket = _dbContext.SayHelloTickets.FirstOrDefault(x => x.Id == Ticket.Id);

            if (vorhandesTicket == null)
            {
                return false;
            }

            vorhandesTicket.Erledigt = Erledigt;
            _dbContext.SaveChanges();
            // The event uses the BearbeiterId of the passed Ticket, not the stored one; when that
            // is null only the Erledigt flag is saved and no event is written.
            if (Ticket.BearbeiterId == null)
            {
                return true;
            }
            // IIf is an ordinary function, so both action lookups run before the choice and either
            // name missing throws; Erledigt true picks "Geschlossen", false "NeuEröffnet".
            var neuesEvent = new SayHelloEvents
            {
                AnwenderId = (long)Ticket.BearbeiterId,
                EventDatum = DateTime.Now,
                TicketId = Ticket.Id,
                Status = true,
                AktionId = Conversions.ToLong(Interaction.IIf(Erledigt, GetSayHelloAktion("Geschlossen").Id, GetSayHelloAktion("NeuEröffnet").Id))
            };
            SetSayHelloEvent(neuesEvent);
            return true;
        }

        public List<Anwender_SayHelloKategorien> GetAlleAnwender_SayHelloKategorie()
        {
            return _dbContext.Anwender_SayHelloKategorien.OrderBy(x => x.Id).ToList();
        }

        public Anwender_SayHelloKategorien GetAnwender_SayHelloKategorie(long AnwenderID, long SayHelloKategorieId)
        {
            // Null means the user is not assigned to that category.
            return _dbContext.Anwender_SayHelloKategorien.Where(x => x.AnwenderId == AnwenderID & x.SayHelloKategorieId == SayHelloKategorieId).FirstOrDefault();
        }

        public bool SetSayHelloNachrichtenVerkehr(SayHelloNachrichtenVerkehr Nachricht)
        {
            var neueNachricht = new SayHelloNachrichtenVerkehr
            {
                Nachricht = Nachricht.Nachricht,
                AnwenderId = Nachricht.AnwenderId,
                Datum = Nachricht.Datum,
                Gelesen = Nachricht.Gelesen,
                SayHelloTicketId = Nachricht.SayHelloTicketId
            };

            // The event is saved inside SetSayHelloEvent before the message is added, so a failure
            // saving the message leaves the event logged; success always returns true.
            var neuesEvent = new SayHelloEvents
            {
                AnwenderId = Nachricht.AnwenderId,
                EventDatum = DateTime.Now,
                TicketId = Nachricht.SayHelloTicketId,
                Status = true,
                AktionId = GetSayHelloAktion("NachrichtTicket").Id
            };
            SetSayHelloEvent(neuesEvent);

            _dbContext.SayHelloNachrichtenVerkehr.Add(neueNachricht);
            _dbContext.SaveChanges();
            return true;
        }

        public long SetSayHelloEvent(SayHelloEvents Ereigniss)
        {
            // If the Id matches a stored event, only its Status is updated; otherwise a new event
            // is inserted with the current time and Status true, whatever the argument holds for
            // those two fields.
            var vorhandesEreigniss = _dbContext.SayHelloEvents.Where(x => x.Id == Ereigniss.Id).FirstOrDefault();

            if (vorhandesEreigniss == null)
            {
                var neuesEreigniss = new SayHelloEvents
                {
                    AktionId = Ereigniss.AktionId,
                    AnwenderId = Ereigniss.AnwenderId,
                    TicketId = Ereigniss.TicketId,
                    EventDatum = DateTime.Now,
                    Status = true
                };
                _dbContext.SayHelloEvents.Add(neuesEreigniss);
                _dbContext.SaveChanges();
                return neuesEreigniss.Id;
            }
            else
            {
                vorhandesEreigniss.Status = Ereigniss.Status;
                _dbContext.SaveChanges();
                return vorhandesEreigniss.Id;
            }
        }

        public List<SayHelloEvents> GetAlleSayHelloEvents()
        {
            return _dbContext.SayHelloEvents.ToList();
        }

        public SayHelloEvents GetSayHelloEvent(long Id)
        {
            // Loads every event and matches the Id in memory; no match gives null.
            return GetAlleSayHelloEvents().Where(x => x.Id == Id).FirstOrDefault();
        }

        public List<SayHelloAktionen> GetAlleSayHelloAktion()
        {
            return _dbContext.SayHelloAktionen.ToList();
        }

        public SayHelloAktionen GetSayHelloAktion(long Id)
        {
            return GetAlleSayHelloAktion().Where(x => x.Id == Id).FirstOrDefault();
        }

        public SayHelloAktionen GetSayHelloAktion(string Name)
        {
            // Loads every action and compares names case-insensitively through ToLower; no match
            // gives null.
            return GetAlleSayHelloAktion().Where(x => x.Name.ToLower() == Name.ToLower()).FirstOrDefault();
        }

        public long SetSayHelloKategorie(SayHelloKategorien Kategorie)
        {
            // Insert-or-update keyed on Id: a matching category has its four fields overwritten,
            // otherwise a new one is inserted; both paths return the category's Id.
            var vorhandeneKategorie = GetAlleKategorien().Where(x => x.Id == Kategorie.Id).FirstOrDefault();
            if (vorhandeneKategorie == null)
            {
                var neueKategorie = new SayHelloKategorien
                {
                    KategorieName = Kategorie.KategorieName,
                    KategorieBeschreibung = Kategorie.KategorieBeschreibung,
                    istFehlerKategorie = Kategorie.istFehlerKategorie,
                    Status = Kategorie.Status
                };

                _dbContext.SayHelloKategorien.Add(neueKategorie);
                _dbContext.SaveChanges();

                return neueKategorie.Id;
            }
            else
            {
                vorhandeneKategorie.KategorieName = Kategorie.KategorieName;
                vorhandeneKategorie.KategorieBeschreibung = Kategorie.KategorieBeschreibung;
                vorhandeneKategorie.istFehlerKategorie = Kategorie.istFehlerKategorie;
                vorhandeneKategorie.Status = Kategorie.Status;
                _dbContext.SaveChanges();

                return vorhandeneKategorie.Id;
            }
        }

    }
}
