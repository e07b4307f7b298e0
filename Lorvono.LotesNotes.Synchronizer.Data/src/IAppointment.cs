/*
 * Describes one calendar entry that carries an id, a parent id and an owning user for each of the
 * two sides, plus title, location, body, completion, alarm and privacy details. Start, end,
 * completion and alarm times are all strings, while AllDayEvent is an int. CalendarType separates
 * appointments from tasks, and UpdateType says whether the entry is created, updated or deleted.
 */
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;

namespace Lorvono.LotesNotes.Synchronizer.Data.Entities
{
    public interface IAppointment
    {
        string DomId { get; set; }
        string SOId { get; set; }
        string DomParentId { get; set; }
        string SOParentId { get; set; }
        string DominoUserName { get; set; }
        string SOUserId { get; set; }
        string Title { get; set; }
        string Location { get; set; }
        string Body { get; set; }
        string Completed { get; set; }
        string CompletedDateTime { get; set; }
        string StartDateTime { get; set; }
        string EndDateTime { get; set; }
        int AllDayEvent { get; set; }
        string AlarmDateTime { get; set; }
        string Private { get; set; }
        CalendarType CalendarType { get; set; }
        UpdateType UpdateType { get; set; }
    }
}
