using System;
using System.Collections;
using System.Collections.Generic;

namespace CalbeNia.Extra.Collections
{
	/// <summary>
	/// Event based list
	/// </summary>
	/// <typeparam name="TType">generic type</typeparam>
	public interface IEventEnabledList<TType> : IList<TType>
	{
		/// <summary>
		/// Event delegate
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="eventArgs">event argument</param>
		event EventHandler<EventEnabledListEventArgs<TType>> OnInsert;
		/// <summary>
		/// Event delegate
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="eventArgs">event argument</param>
		event EventHandler<EventEnabledListEventArgs<TType>> OnRemoveAt;
		/// <summary>
		/// Event delegate
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="eventArgs">event argument</param>
		event EventHandler<EventEnabledListEventArgs<TType>> OnSet;
		/// <summary>
		/// Event delegate
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="eventArgs">event argument</param>
		event EventHandler<EventEnabledListEventArgs<TType>> OnAdd;
		/// <summary>
		/// Event delegate
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="eventArgs">event argument</param>
		event EventHandler<EventEnabledListEventArgs<TType>> OnClear;
		/// <summary>
		/// Event delegate
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="eventArgs">event argument</param>
		event EventHandler<EventEnabledListEventArgs<TType>> OnRemove;
	}
}
