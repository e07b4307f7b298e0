/*
 * Carries one detected change from a MutationProvider to its dispatcher: the kind of change, the
 * record it concerns, and the associate, step, selection and external identifiers used to route
 * it.
 */
using System;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
	public class Mutation
	{
		MutationProvider	provider;

		MutationType		type;
		
		int					trackerId,
								
								recordId,
								
								newAssociateId,
								sourceAssociateId,
								
								sourceStep,
								
								selectionId;
		
		string				externalId;
		
		bool					artificial;


		/// <summary>
		/// Defaults to true. When false, MutationProvider.IsHandled neither checks nor marks
		/// RecordId, so the mutation passes even if the same record was already reported in the
		/// pass.
		/// </summary>
		public bool CheckUniqueness
		{
			get { return _CheckUniqueness; }
			set { _CheckUniqueness = value; }
		}
		private bool _CheckUniqueness = true;

		/// <summary>
		/// Only the constructor sets this, so a mutation stays bound to the provider that created
		/// it.
		/// </summary>
		public MutationProvider Provider
		{
			get { return provider; }
		}

		public MutationType Type
		{
			get { return type; }
			set { type = value; }
		}

		public int TrackerId
		{
			get { return trackerId; }
			set { trackerId = value; }
		}

		public int RecordId
		{
			get { return recordId; }
			set { recordId = value; }
		}

		public string ExternalId
		{
			get { return externalId; }
			set { externalId = value; }
		}

		public int NewAssociateId
		{
			get { return newAssociateId; }
			set { newAssociateId = value; }
		}

		public int SourceAssociateId
		{
			get { return sourceAssociateId; }
			set { sourceAssociateId = value; }
		}

		public int SourceStep
		{
			get { return sourceStep; }
			set { sourceStep = value; }
		}

		public int SelectionId
		{
			get { return selectionId; }
			set { selectionId = value; }
		}

		public bool Artificial
		{
			get { return artificial; }
			set { artificial = value; }
		}


		public Mutation( MutationProvider provider )
		{
			this.provider = provider;
		}

		public Mutation( MutationProvider provider, MutationType type ) : this( provider )
		{
			this.type = type;
		}
	}
}
