/*
 * Holds one card-terminal transaction row from a payment-processor import. It covers receipt
 * number, card type, two terminal ids, transaction date and time, organisation, branch and
 * contract-partner numbers, currencies, amounts, fee and VAT on fee, and a merchant reference.
 * Unlike the sibling import classes it carries no attributes. Strings start empty and decimals at
 * 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Security.Policy;
using System.Runtime.CompilerServices;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate
{
  public class ConcardisViveum
  {
    public ConcardisViveum( ){ }
    
		#region Properties
		
			public string Belegnummer { get; set; } = string.Empty;
			public string Kartenart { get; set; } = string.Empty;
			public string TerminalId { get; set; } = string.Empty;
			public string TerminalIdEp2 { get; set; } = string.Empty;
			/// <summary>
			/// Date and time are kept as two separate DateTime values; joining the Date part of
			/// this with the TimeOfDay part of TransaktionsUhrzeit gives the transaction moment.
			/// </summary>
			public DateTime TransaktionsDatum { get; set; }
			public DateTime TransaktionsUhrzeit { get; set; }
			public string Organisationseinheit { get; set; } = string.Empty;
			public string Filialnummer { get; set; } = string.Empty;
			public string Vertragspartnernummer { get; set; } = string.Empty;
			public string Zahlungswaehrung { get; set; } = string.Empty;
			public string WaehrungEntgelt { get; set; } = string.Empty;
			public decimal Zahlbetrag { get; set; }
			public decimal UmsatzBrutto { get; set; }
			public decimal EntgeltGesamtAbrWaehrung { get; set; }
			public decimal MehrwertsteuerAufEntgelt { get; set; }
			public string TransaktionsWaehrung { get; set; } = string.Empty;
			public decimal TransaktionsBetrag { get; set; }
			public string HaendlerReferenz { get; set; } = string.Empty;
			
		#endregion
		
	}
}
