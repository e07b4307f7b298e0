/*
 * Adds queries that yield SelectionNewMembersTuple rows for one associate id and search category
 * id, each with an IConnectionContext overload.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface ISelectionFactory : IFactory<Selection>
	{
		IEnumerable<SelectionNewMembersTuple>SelectNewMembers( int associateId, int searchCategoryId );
		IEnumerable<SelectionNewMembersTuple>SelectNewMembers( int associateId, int searchCategoryId, IConnectionContext connection );
		/// <summary>
		/// The soft-delete variant takes the same two keys and returns the same tuple type, so
		/// callers choose between the two queries by name alone.
		/// </summary>
		IEnumerable<SelectionNewMembersTuple>SelectSoftDeleteNewMembers( int associateId, int searchCategoryId );
		IEnumerable<SelectionNewMembersTuple>SelectSoftDeleteNewMembers( int associateId, int searchCategoryId, IConnectionContext connection );
	}
}
