/*
 * Contract for prefix completion over a stored set of strings, with optional case sensitivity.
 */
namespace CalbeNia.Extra.Algorithms.StringCompletion
{
    public interface IStringCompletion
    {
        string[] Values { get; set; }
        bool CaseSensitive { get; set; }

        void Add(string text);
        string[] Complete(string text);
    }
}
