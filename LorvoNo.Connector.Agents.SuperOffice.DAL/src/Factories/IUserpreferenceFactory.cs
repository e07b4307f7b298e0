/*
 * Declares the Userpreference query contract, whose lookups are narrowed by combinations of
 * defaultLevel, ownerId, section and key, each paired with an overload taking an explicit
 * IConnectionContext.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    public interface IUserpreferenceFactory : IFactory<Userpreference>, IFactory
    {
        /// <summary>
        /// The only lookup here that returns one Userpreference; all the others return sequences.
        /// </summary>
        Userpreference SelectPreference(int defaultLevel, int ownerId, string section, string key);
        Userpreference SelectPreference(int defaultLevel, int ownerId, string section, string key, IConnectionContext connection);

        /// <summary>
        /// Takes SelectPreference's arguments minus defaultLevel and returns a sequence instead of
        /// one row.
        /// </summary>
        IEnumerable<Userpreference> SelectPreferenceAllLevels(int ownerId, string section, string key);
        IEnumerable<Userpreference> SelectPreferenceAllLevels(int ownerId, string section, string key, IConnectionContext connection);

        IEnumerable<Userpreference> SelectPreferenceSection(int defaultLevel, int ownerId, string section);
        IEnumerable<Userpreference> SelectPreferenceSection(int defaultLevel, int ownerId, string section, IConnectionContext connection);

        /// <summary>
        /// Same arguments as SelectPreferenceSection; the two differ only in what the
        /// implementation does with section, not in their signatures.
        /// </summary>
        IEnumerable<Userpreference> SelectPreferenceSectionPattern(int defaultLevel, int ownerId, string section);
        IEnumerable<Userpreference> SelectPreferenceSectionPattern(int defaultLevel, int ownerId, string section, IConnectionContext connection);

        /// <summary>
        /// Returns owner tuples rather than preference rows, and takes no ownerId.
        /// </summary>
        IEnumerable<UserpreferenceOwnerTuple> SelectIndividualPreferenceOwners(int defaultLevel, string section);
        IEnumerable<UserpreferenceOwnerTuple> SelectIndividualPreferenceOwners(int defaultLevel, string section, IConnectionContext connection);

        /// <summary>
        /// Takes section alone, with no level, owner or key.
        /// </summary>
        IEnumerable<Userpreference> SelectSection(string section);
        IEnumerable<Userpreference> SelectSection(string section, IConnectionContext connection);
    }
}
