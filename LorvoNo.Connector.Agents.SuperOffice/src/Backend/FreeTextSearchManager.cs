/*
 * Maintains a word index for free-text search over text records. When the "Freetext"/"Enabled"
 * preference is on, each text's content is split into normalized words. Every word is looked up in
 * the word table, or created there, and an index row links it to the text and to its owning
 * appointment. Initialize must run first: until it does, and whenever the preference is off, the
 * public methods return false without touching the database. An update replaces a text's
 * references by deleting them and then inserting the new words.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public class FreeTextSearchManager
    {
        /// <summary>
        /// Stays false until Initialize reads the preference, and each public method checks it
        /// before doing anything.
        /// </summary>
        bool updateEnabled = false;

        DataProvider provider = null;
        /// <summary>
        /// Table numbers written into every index row; they are resolved only when search is
        /// enabled and otherwise stay 0.
        /// </summary>
        short appointmentTable = 0;
        short textTable = 0;

        /// <summary>
        /// Shared by both id generators below.
        /// </summary>
        Random random = new Random();

        public FreeTextSearchManager()
        {
        }

        public void Initialize(DataProvider provider)
        {
            this.provider = provider;

            updateEnabled = CheckFreeTextEnabled();
            if (updateEnabled)
            {
                appointmentTable = (short)provider.TableMapping[typeof(Appointment)].TableNumber;
                textTable = (short)provider.TableMapping[typeof(Text)].TableNumber;
                InitializeStopWords();
            }
        }

        /// <summary>
        /// A missing preference disables search. A value that fails to parse counts as 0, so "1"
        /// enables search while "0", empty or "yes" disable it.
        /// </summary>
        protected bool CheckFreeTextEnabled()
        {
            var pref = provider.Catalog.Userpreference.SelectPreference(2, 0, "Freetext", "Enabled");
            if (pref == null) return false;

            int value = 0;
            int.TryParse(pref.Prefvalue ?? string.Empty, out value);

            return value > 0;
        }

        SortedDictionary<string, bool> stopWords = new SortedDictionary<string, bool>();
        /// <summary>
        /// Keys are uppercased so they match the uppercased words that ParseWords produces;
        /// duplicate stop words collapse into one key.
        /// </summary>
        protected void InitializeStopWords()
        {
            foreach (var sw in provider.Catalog.Freetextstopwords.SelectAll())
            {
                stopWords[sw.Word.ToUpper()] = true;
            }
        }

        /// <summary>
        /// Example: "Hello, it's an international test-case" becomes HELLO, INTERNATI, ITS,
        /// TESTCASE. "an" is dropped for being under 3 characters. Truncation to 9 characters runs
        /// before the length check and the uppercasing, and the sorted dictionary removes
        /// duplicates and returns the words in sorted order.
        /// </summary>
        protected List<string> ParseWords(string value)
        {
            // preprocess: remove weird chars, make whitespace of non-alfanumeric stuff
            value = value ?? string.Empty;
            string dest = string.Empty;
            foreach (var chr in value)
            {
                // Whitespace becomes a space separator, while punctuation and control characters
                // vanish without one, so "test-case" joins into a single word. Symbols such as '+'
                // are not punctuation and are kept.
                if (Char.IsWhiteSpace(chr)) dest += " ";
                else if (!Char.IsPunctuation(chr) && !Char.IsControl(chr))
                    dest += chr.ToString();
            }

            // start splitting
            var words = dest.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
            if (words == null) return null;

            var collect = new SortedDictionary<string, bool>();
            for (int i = 0; i < words.Length; i++) 
            {
                if (words[i].Length > 9) words[i] = words[i].Substring(0, 9);
                if (words[i].Length < 3) continue;
                words[i] = words[i].ToUpper();
                if (stopWords.ContainsKey(words[i]))
                {
                    continue;
                }

                collect[words[i]] = true;
            }

            return new List<string>(collect.Keys);
        }

        /// <summary>
        /// UpdateText calls this before reindexing, so words from the previous content of the text
        /// are removed.
        /// </summary>
        public bool DeleteTextReferences(int textId, int appointmentId)
        {
            if (!updateEnabled) return false;

            provider.Catalog.Freetextindex.DeleteReferences((int)textTable, textId);
            provider.Catalog.Freetextindex.DeleteReferences((int)appointmentTable, appointmentId);

            return true;
        }

        /// <summary>
        /// Returns true when the new content yields no indexable words and false after words were
        /// indexed. Words for which no id could be allocated are skipped.
        /// </summary>
        public bool UpdateText(int textId, int appointmentId, string value)
        {
            if (!updateEnabled) return false;

            DeleteTextReferences(textId, appointmentId);

            var words = ParseWords(value);
            if (words == null || words.Count < 1) return true;
            
            foreach (var wordEntry in words)
            {
                var word = GetFreeTextWord(wordEntry);
                if (word == null) continue;
                InsertFreeTextIndex(textId, appointmentId, word);
            }

            return false;
        }

        /// <summary>
        /// Reuses an existing word row or creates one with a random positive id. Up to 100 random
        /// ids are tried; if every one is already taken, id ends as -1 and null is returned, so the
        /// caller skips the word. A failed insert is swallowed, and the in-memory word is still
        /// returned.
        /// </summary>
        protected Freetextwords GetFreeTextWord(string wordText)
        {
            var word = provider.Catalog.Freetextwords.SelectWord(wordText);
            if (word == null)
            {
                int id = 0;
                for (int i = 0; i < 100; i++)
                {
                    id = random.Next(1, int.MaxValue);
                    if (provider.Catalog.Freetextwords.SelectOne(id) == null) break;
                    else id = -1;
                }
                if (id < 1) return null;

                word = Freetextwords.GetDefault();
                word.FreetextwordsId = id;
                word.Word = wordText;
                
                try
                {
                    provider.Catalog.Freetextwords.Insert(word);
                }
                catch 
                {
                    // this might fail, because we don't lock this section using a transaction.
                }
            }

            return word; 
        }
        
        /// <summary>
        /// Allocates an index id the same way as GetFreeTextWord. Returns false only when all 100
        /// attempts hit existing ids; a failed insert still returns true.
        /// </summary>
        protected bool InsertFreeTextIndex(int textId, int appointmentId, Freetextwords word)
        {
            var index = Freetextindex.GetDefault();

            int id = 0;
            for (int i = 0; i < 100; i++)
            {
                id = random.Next(1, int.MaxValue);
                if (provider.Catalog.Freetextindex.SelectOne(id) == null) break;
                else id = -1;
            }
            if (id < 1) return false;

            index.FreetextindexId = id;
            index.FreetextwordsId = word.FreetextwordsId;
            index.RecordId = textId;
            index.TableId = textTable;
            index.OwnerrecordId = appointmentId;
            index.OwnertableId = appointmentTable;

            try
            {
                provider.Catalog.Freetextindex.Insert(index);
            }
            catch 
            {
                // this might fail, because we don't lock this section using a transaction.
            }

            return true;
        }
    }
}
