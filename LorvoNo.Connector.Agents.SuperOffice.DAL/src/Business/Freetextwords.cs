/*
 * Wraps the inherited fields of FreetextwordsTransferObject in pass-through FreetextwordsId and
 * Word properties; GetDefault gives a fresh instance holding 0 and String.Empty.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	public class Freetextwords: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.FreetextwordsTransferObject
	{
		#region Properties
		
			public int FreetextwordsId
			{
				get {return freetextwordsId;}
				set {freetextwordsId = value;}
			}
			
			/// <summary>
			/// The setter stores the text unchanged, with no trimming or case folding.
			/// </summary>
			public string Word
			{
				get {return word;}
				set {word = value;}
			}
			
		#endregion // Properties
		#region Constructors
		
		public static Freetextwords GetDefault() 
		{
			return new Freetextwords()
			{
			freetextwordsId = 0,
			word = String.Empty,
			};
		}

		
		#endregion // Constructors
	} // Freetextwords
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
