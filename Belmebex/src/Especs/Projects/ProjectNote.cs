/*
 * Holds project notes and groups them for display. A ProjectNote carries a section, author,
 * summary, body, parent note ID and a date stored as whole seconds since the Unix epoch in UTC. It
 * passes saves, and copies to a master document, to ProjectNoteDalc. ToString returns the section,
 * author or date text, depending on the public sortby field. ProjectNoteCollection keeps notes in
 * a list and builds sorted dictionaries that group them by section, local date text or author.
 */
using System;
using System.Collections.Generic;

using Belmebex.Especs.Projects.Dalc;
using Belmebex.Utilities;

namespace Belmebex.Especs.Projects
{
    public class ProjectNote
    {
        public Project Project { get; private set; }

        private int _id;
        private int _parentNoteID;
        private string _sectionNumber;
        private string _author = "";
        /// <summary>
        /// Seconds since the Unix epoch in UTC; after construction only the SetDate overloads
        /// change it.
        /// </summary>
        private long _date;
        private string _summary = "";
        private string _messageBody = "";

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public int ParentID
        {
            get { return _parentNoteID; }
            set { _parentNoteID = value; }
        }

        public string SectionNumber
        {
            get { return _sectionNumber; }
            set { _sectionNumber = value; }
        }

        public string Author
        {
            get { return _author; }
            set { _author = value; }
        }

        public long Date
        {
            get { return _date; }
        }

        public void SetDate()
        {
            // The epoch is parsed from text and marked as UTC, so subtracting it from UtcNow is
            // not shifted by the local time zone.
            DateTime convertedDate = DateTime.SpecifyKind( DateTime.Parse( "1/1/1970 00:00:00" ), DateTimeKind.Utc );

            TimeSpan span = DateTime.UtcNow.Subtract( convertedDate );
            // Convert.ToInt64 rounds TotalSeconds to the nearest whole second, so 1,000,000,000.6
            // seconds becomes 1,000,000,001.
            _date = Convert.ToInt64( span.TotalSeconds );
        }

        public void SetDate( Int64 mfcTime )
        {
            // Stores the value exactly as given, with no conversion, so it must already be in
            // seconds since the epoch.
            _date = mfcTime;
        }

        public string DateAsString
        {
            get
            {
                string mfctime;
                DateTime convertedDate = DateTime.SpecifyKind( DateTime.Parse( "1/1/1970 00:00:00" ), DateTimeKind.Utc );

                // Adds the stored seconds to the UTC epoch and then converts to local time, so
                // near midnight the day shown can differ from the UTC day; a Date of 0 gives the
                // epoch's day in local time.
                convertedDate = convertedDate.AddSeconds( Date );
                mfctime = convertedDate.ToLocalTime().ToLongDateString();

                return mfctime;
            }
        }

        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        public string MessageBody
        {
            get { return _messageBody; }
            set { _messageBody = value; }
        }

        /// <summary>
        /// A default note has ID -1, a null Project and empty strings until its fields are filled
        /// in.
        /// </summary>
        public ProjectNote()
        {
            Project = null;
            _id = -1;
            _parentNoteID = 0;
            _sectionNumber = "";
            _author = "";
            _date = 0;
            _summary = "";
            _messageBody = "";
        }


        public ProjectNote( Project proj, int id, int parentid, string section,
                                string author, string summary, string message, long date )
        {
            Project = proj;
            _id = id;
            _parentNoteID = parentid;
            _sectionNumber = section;
            _author = author;
            _date = date;
            _summary = summary;
            _messageBody = message;
        }

        public void Update()
        {
            ProjectNoteDalc.UpdateProjectNote( Project, this );
        }

        public void AddToMaster( int docid )
        {
            // The BaseDocument is built from docid only so it can be passed to ProjectNoteDalc.
            BaseDocument doc = new BaseDocument( docid );
            ProjectNoteDalc.AddNoteToMaster( doc, this );
        }

        /// <summary>
        /// Set by the caller before notes are listed; ToString reads it to choose which field to
        /// return.
        /// </summary>
        public SortType sortby;
        public override string ToString()
        {
            // Starts from the section number, so a sortby value that matches no case still shows
            // the section.
            string str = _sectionNumber;
            switch ( sortby )
            {
                case SortType.BySection:
                    str = _sectionNumber;
                    break;
                case SortType.ByAuthor:
                    str = _author;
                    break;
                case SortType.ByDate:
                    str = DateAsString;
                    break;
            }
            return str;
        }
    }

    public class ProjectNoteCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Public list, so notes can be added here directly as well as through Add.
        /// </summary>
        public List<ProjectNote> ProjectNotes;

        public ProjectNoteCollection()
        {
            ProjectNotes = new List<ProjectNote>();
        }

        public void Add( ProjectNote note )
        {
            ProjectNotes.Add( note );
        }

        #region [ IEnumerable ]

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ( ProjectNotes.GetEnumerator() );
        }

        #endregion [ IEnumerable ]

        ///
        /// return the notes in a sorted list
        ///
        public SortedDictionary<string, List<ProjectNote>> GetNotesBySection()
        {
            SortedDictionary<string, List<ProjectNote>> notesBySection = new SortedDictionary<string, List<ProjectNote>>();

            foreach ( ProjectNote note in ProjectNotes )
            {
                List<ProjectNote> list = null;
                // TryGetValue leaves list null for a new key, so the first note with a key creates
                // that key's list and later notes append to it. Keys use the default string
                // ordering, so section "10" sorts before "9", and a null SectionNumber throws.
                notesBySection.TryGetValue( note.SectionNumber, out list );
                if ( list == null )
                {
                    list = new List<ProjectNote>();
                    list.Add( note );
                    notesBySection.Add( note.SectionNumber, list );
                }
                else
                {
                    list.Add( note );
                }
            }

            return notesBySection;
        }

        public SortedDictionary<string, List<ProjectNote>> GetNotesByDate()
        {
            SortedDictionary<string, List<ProjectNote>> notesByDate = new SortedDictionary<string, List<ProjectNote>>();

            foreach ( ProjectNote note in ProjectNotes )
            {
                List<ProjectNote> list = null;
                // Keys are local long-date strings, so notes from the same local day share one
                // list, and the keys are ordered as text rather than by time.
                notesByDate.TryGetValue( note.DateAsString, out list );
                if ( list == null )
                {
                    list = new List<ProjectNote>();
                    list.Add( note );
                    notesByDate.Add( note.DateAsString, list );
                }
                else
                {
                    list.Add( note );
                }
            }

            return notesByDate;
        }

        public SortedDictionary<string, List<ProjectNote>> GetNotesByAuthor()
        {
            SortedDictionary<string, List<ProjectNote>> notesByAuthor = new SortedDictionary<string, List<ProjectNote>>();

            foreach ( ProjectNote note in ProjectNotes )
            {
                List<ProjectNote> list = null;
                // Authors are grouped by exact string, so names that differ in case or spacing get
                // separate entries.
                notesByAuthor.TryGetValue( note.Author, out list );
                if ( list == null )
                {
                    list = new List<ProjectNote>();
                    list.Add( note );
                    notesByAuthor.Add( note.Author, list );
                }
                else
                {
                    list.Add( note );
                }
            }

            return notesByAuthor;
        }
    }
}
