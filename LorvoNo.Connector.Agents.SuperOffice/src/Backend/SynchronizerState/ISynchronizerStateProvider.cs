namespace LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState
{
    /// <summary>
    /// Loads, saves and removes stored sync progress so a run can resume from saved values.
    /// </summary>
    public interface ISynchronizerStateProvider<TState> where TState : ISynchronizerState
    {
        /// <summary>Ophalen van de laatste versie van de opgeslagen values</summary>
        bool RetrieveState(TState state);

        /// <summary>
        /// Each method returns a bool success flag rather than throwing.
        /// </summary>
        bool UpdateState(TState state);

        bool DeleteState(TState state);
    }
}
