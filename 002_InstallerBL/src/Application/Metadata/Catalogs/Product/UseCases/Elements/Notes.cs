/*
 * Parses a Notes XML block into Note children and picks one text to show for the current UI
 * language. Read must run first, since it fills NoteList. Text picks a note each time it is read,
 * in this order: a note whose Lang equals the current UI culture name, then the first
 * default-language note, then all notes' text joined by newlines. Reading Text also overwrites
 * DownloadUrl with the chosen note's URL, or with an empty string when nothing matched.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    public class Notes : PayloadElement
    {
        public Notes(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public List<Note> NoteList { get; set; }
        /// <summary>
        /// Recomputed on every access; DownloadUrl is only up to date after Text has been read.
        /// </summary>
        public string Text => BuildConcatenatedNoteText();
        public string DownloadUrl { get; set; }

        private string BuildConcatenatedNoteText()
        {
            string text = string.Empty;
            string downloadUrl = string.Empty;

            if (this.NoteList != null)
            {
                // Each step runs only if the one before found nothing; the joined fallback always
                // succeeds, even when it yields an empty string.
                bool success = this.GetFileContentForLanguage(out text, out downloadUrl);
                if (!success)
                {
                    success = this.GetFileContentForDefaultLanguage(out text, out downloadUrl);
                }
                if (!success)
                {
                    this.GetConcatenatedLabelContent(out text);
                }
            }

            // When NoteList is null or the joined fallback was used, DownloadUrl is cleared to an
            // empty string.
            this.DownloadUrl = downloadUrl;
            return text;
        }

        private bool GetFileContentForLanguage(out string content, out string downloadUrl)
        {
            bool success = false;
            content = string.Empty;
            downloadUrl = string.Empty;

            foreach (Note note in this.NoteList)
            {
                if (note?.Lang != null)
                {
                    // The match is exact apart from case: for culture "de-DE", a note tagged "de"
                    // does not match, while one tagged "DE-de" does.
                    if (String.Equals(CurrentUiCulture.CurrentThreadUiCulture.Name, note.Lang, StringComparison.InvariantCultureIgnoreCase))
                    {
                        content = note.Text;
                        downloadUrl = note.DownloadUrl;
                        success = true;
                        break;
                    }
                }
            }

            return success;
        }

        private bool GetFileContentForDefaultLanguage(out string content, out string downloadUrl)
        {
            bool success = false;
            content = string.Empty;
            downloadUrl = string.Empty;

            foreach (Note note in this.NoteList)
            {
                // The first note in list order wins, so with "en-US" and "en-GB" notes present,
                // whichever comes first is chosen.
                if (note != null && note.DefaultLanguage())
                {
                    content = note.Text;
                    downloadUrl = note.DownloadUrl;
                    success = true;
                    break;
                }
            }

            return success;
        }


        private void GetConcatenatedLabelContent(out string content)
        {
            // index counts every note, null or empty ones included, so a separator is left off
            // only when a text comes from the last note in the list.
            int index = 0;
            int listLength = this.NoteList.Count;
            var sb = new StringBuilder();

            foreach (Note note in this.NoteList)
            {
                index++;

                if (note != null && !string.IsNullOrEmpty(note.Text))
                {
                    sb.Append(note.Text);
                    // For note texts "A", "B", "" the result is "A", newline, "B", newline: a
                    // trailing newline remains because the empty last note adds nothing.
                    if (index < listLength)
                    {
                        sb.Append(Environment.NewLine);
                    }
                }
            }
            content = sb.ToString();
        }

        /// <summary>
        /// Fills all Notes lists with available data.
        /// </summary>
        /// <param name="node">The &lt;Notes&gt; node of the Metadata file.</param>
        /// <remarks>If in the future there will be the need for implementing the 
        /// Labels section, this method will require modification.</remarks>
        public override void Read(XmlNode node)
        {
            // A new list replaces any earlier one, so calling Read again discards notes read
            // before.
            this.NoteList = new List<Note>();

            foreach (var childNode in node.ChildNodes)
            {
                XmlNode n = childNode as XmlNode;

                // Child nodes with any other name, such as whitespace or comment nodes, are
                // skipped.
                if (n.Name == "Note")
                {
                    var note = new Note(this.ErrorManagerEvents, this, this.MediaReader);
                    note.Read(n);
                    this.NoteList.Add(note);
                }
            }
        }
    }
}
