/*
 * Holds the shared support for calendar dispatchers: lookup tables that turn numeric appointment
 * type and status codes into names for log messages, and a repair routine for group appointments.
 * When a mother appointment changes, derived dispatchers call CheckBuggedUpdateGroupAppointments
 * with the change's tracker id. It reads the matching transaction entry, looks for child entries
 * logged just around that time, and only when none exist writes an artificial update entry for
 * each child appointment.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers
{
	#region Usings

	using System;
	using System.Collections.Generic;

	using LorvoNo.Connector.Queue;
	using LorvoNo.Connector.Messages;

	using LorvoNo.Connector.Agents.SuperOffice.DAL;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
	#endregion

	public abstract class CalendaringDispatcherBase : MutationDispatcherStrategy
	{
		#region Constructor

		public CalendaringDispatcherBase(DataAgent agent) : base(agent)
		{
		}

		/// <summary>
		/// http://help.superoffice.com/Default.aspx?targetId=358&version=NHE
		/// AppointmentType tags
		/// </summary>
		protected static string[] appointmentTypeTag = new string[]
        {
            "Unknown", /*Code 1 -> 0*/ 
            "InDiary", /*Code 2 -> 1*/ 
            "InChecklist", /*... etc*/ 
            "Note", 
            "Document",
            "SavedReport", 
            "BookingForDiary", 
            "BookingForChecklist",
            "MergeDraft", 
            "MergeFinal"
        };


		/// <summary>
		/// http://help.superoffice.com/Default.aspx?targetId=359&version=NHE
		/// AppointmentStatus tags
		/// </summary>
		protected static string[] appointmentStatusTag = new string[]
        {
            "Unknown", /*Code 1 -> 0*/
            "NotStarted", 
            "Started", 
            "Completed", 
            "Hidden", 
            "Booking", 
            "BookingMoved",
            "BookingSeen", 
            "BookingMovedSeen", 
            "BookingDeclined", 
            "BookingDeleted",
            "Assignment", 
            "AssignmentSeen", 
            "AssignmentDeclined"
        };

		public string GetAppointmentStatus(int status)
		{
			// Codes outside the array fall back to entry 0. For example, status 3 gives
			// "Completed", while status 20, past the 14 entries, gives "Unknown".
			if (status < 0 || status >= AppointmentDispatcher.appointmentStatusTag.Length) return AppointmentDispatcher.appointmentStatusTag[0];
			return AppointmentDispatcher.appointmentStatusTag[status];
		}

		public string GetAppointmentType(int type)
		{
			// Same bounds rule as status: a negative or too-large type code logs as "Unknown".
			if (type < 0 || type >= AppointmentDispatcher.appointmentTypeTag.Length) return AppointmentDispatcher.appointmentTypeTag[0];
			return AppointmentDispatcher.appointmentTypeTag[type];
		}

		#endregion


		/// <summary>
		/// fixes bugged update group calendar issue, when the appointment is changed, the child appointments needed to be updated too, symtom: groupware event items
		/// without a (new start?) / (new end?) shown in the who's free list
		/// </summary>
		/// <param name="motherId"></param>
		/// <param name="trackerId"></param>
		/// <param name="state"></param>
		protected void CheckBuggedUpdateGroupAppointments(Int32 motherId, Int32 trackerId, UserState state)
		{
			var tran = this.agent.Provider.Catalog.Traveltransactionlog.SelectOne(trackerId);

			// Without a transaction entry for the tracker id there is no timestamp to search
			// around, so nothing is repaired.
			if (tran == null) return;

			Int32 artifactCount = 0;

			// The search window runs from one unit before to two after the change time, limited to
			// the appointment table and this mother id.
			var after = this.agent.Provider.Catalog.Traveltransactionlog.SelectBuggedGroupAppointments(tran.Ttime - 1, tran.Ttime + 2, this.agent.Provider.TableMapping[typeof(Appointment)].TableNumber, motherId);

			foreach (var p in after)
			{
				artifactCount++;
			}

			// Any match means the children were already logged with the change, so no artificial
			// entries are written.
			if (artifactCount > 0) return;

			// Select the group appointment ids
			var groupIds = new List<Int32>();
			foreach (var item in this.agent.Provider.Catalog.Appointment.SelectGroupIds(motherId))
			{
				// The mother itself comes back among the group ids; it is skipped because only the
				// children need entries.
				if (item.AppointmentId == item.MotherId.GetValueOrDefault())
				{
					continue;
				}

				groupIds.Add(item.AppointmentId);
			}

			// Update artificially
			var appointment = new Appointment();

			foreach (var id in groupIds)
			{
				Log("CheckBuggedGroupAppointments", "Generating artificial transactionlog entry for child appointment: " + id);
				appointment.AppointmentId = id;
				// A single Appointment instance is reused, with only its id changed per child, and
				// each entry is attributed to the given user.
				this.agent.Provider.Log.Update(appointment, state.UserId);
			}
		}

	}
}
