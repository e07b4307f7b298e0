/*
 * Exposes the inherited freetextwordsId and word fields of FreetextstopwordsTransferObject as
 * pass-through properties, and GetDefault returns a new instance holding 0 and String.Empty.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	public class Freetextstopwords: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.FreetextstopwordsTransferObject
	{
		#region Properties
		
			public int FreetextwordsId
			{
				get {return freetextwordsId;}
				set {freetextwordsId = value;}
			}
			
			public string Word
			{
				get {return word;}
				set {word = value;}
			}
			
		#endregion // Properties
		#region Constructors
		
		/// <summary>
		/// Word starts as String.Empty rather than null, so string comparisons on a default
		/// instance do not throw.
		/// </summary>
		public static Freetextstopwords GetDefault() 
		{
			return new Freetextstopwords()
			{
			freetextwordsId = 0,
			word = String.Empty,
			};
		}

		
		#endregion // Constructors
	} // Freetextstopwords
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
