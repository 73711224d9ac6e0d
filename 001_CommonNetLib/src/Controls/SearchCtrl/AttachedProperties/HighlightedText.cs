using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CommonNetLib.Controls.SearchCtrl.AttachedProperties
{
    /// <summary>
    /// This property attached to a Block of a TextBox and searches in the text of this block
    /// the defined pattern highlitedText and marks it bold.
    /// </summary>
    public class HighlightedText : DependencyObject
    {
        /// <summary>
        /// Case sensitiv
        /// </summary>
        public static bool CaseSensitive { get; set; }

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="HighlightedText"/> class.
        /// </summary>
        public HighlightedText()
        {
            // CaseSensitive is static, so constructing any instance resets case sensitivity for
            // every highlighted text block in the process.
            CaseSensitive = false;
        }
        #endregion Construction

        #region Attribute TextProperty
        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <returns>the property value</returns>
        public static string GetText(DependencyObject obj)
        {
            return (string)obj.GetValue(TextProperty);
        }

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">The value.</param>
        public static void SetText(DependencyObject obj, string value)
        {
            obj.SetValue(TextProperty, value);
        }

        /// <summary>
        /// Texts the changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private static void TextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only an exact TextBlock is formatted; a subclass of TextBlock or any other element
            // receives the attached value without effect.
            if (sender.GetType() == typeof(TextBlock))
            {
                HighlightText(sender as TextBlock, e.NewValue as string);
            }
        }
        #endregion Attribute TextProperty

        #region Highlight Text

        /// <summary>
        /// Highlights the new text. Searches the text for appearence of the search text and mark it bold
        /// </summary>
        /// <param name="textBlock">The text block.</param>
        /// <param name="newText">New text.</param>
        /// <remarks>
        ///              HighlightText
        ///             /             \
        ///   GetHighlightText        FormatHighlightedText
        ///          |                 |
        ///    GetItemModel         GetNewTextInlines
        ///          |             /                    \
        ///     GetParent    FindBoldTextInlines        GetHighlightTokens
        /// </remarks>
        private static void HighlightText(TextBlock textBlock, string newText)
        {
            if (textBlock != null)
            {
                // The search pattern is read from the data context of the nearest ContentControl
                // ancestor, so the block must already sit in the visual tree when Text changes or
                // no bolding happens.
                string highlightedText = GetHighlightText(textBlock);
                // With an empty pattern the plain Text is assigned, which replaces any bold runs
                // left from an earlier search.
                if (string.IsNullOrEmpty(highlightedText) == true)
                {
                    // no highlightes, set the text without formatting
                    textBlock.Text = newText;
                }
                else
                {
                    // look for bold texts
                    FormatHighlightedText(textBlock, newText, highlightedText);
                }
            }
        }

        /// <summary>
        /// Gets the highlight text.
        /// </summary>
        /// <param name="textBlock">The text block.</param>
        /// <returns>the value of the attribute</returns>
        private static string GetHighlightText(TextBlock textBlock)
        {
            string result = string.Empty;
            if (textBlock != null)
            {
                SearchViewItemModel itemModel = GetItemModel(textBlock);
                if (itemModel != null)
                {
                    result = itemModel.HighlightText; 
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the item model of the search item
        /// </summary>
        /// <param name="textBlock">The text block.</param>
        /// <returns>the view item model</returns>
        private static SearchViewItemModel GetItemModel(TextBlock textBlock)
        {
            SearchViewItemModel result = null;
            ContentControl itemView = GetParent(textBlock);
            if (itemView != null)
            {
                result = itemView.DataContext as SearchViewItemModel;
            }
            return result;
        }

        /// <summary>
        /// Gets the parent of the visual
        /// </summary>
        /// <param name="visual">The visual.</param>
        /// <returns>the parent as visual</returns>
        private static ContentControl GetParent(Visual visual)
        {
            ContentControl result = null;
            while (visual != null)
            {
                // The search starts at the parent, so a visual that is itself a ContentControl is
                // never returned; reaching the root without a match yields null.
                visual = VisualTreeHelper.GetParent(visual) as Visual;

                if(visual is ContentControl)
                {
                    result = visual as ContentControl;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Formats the highlighted text.
        /// </summary>
        /// <param name="textBlock">The text block.</param>
        /// <param name="newText">New text.</param>
        /// <param name="highlightText">The highlight text.</param>
        private static void FormatHighlightedText(TextBlock textBlock, string newText, string highlightText)
        {
            if (textBlock != null)
            {
                List<TextInline> textInlineList = GetNewTextInlines(newText ?? string.Empty, highlightText);
                UpdateTextBlockInlines(textBlock, textInlineList);
            }
        }

        /// <summary>
        /// Gets the new text inlines, which are separated pieces of the text with or without the attribute IsBold.
        /// </summary>
        /// <param name="newText">New text.</param>
        /// <param name="highlightText">The highlighted text.</param>
        /// <returns>the list of result text inlines</returns>
        private static List<TextInline> GetNewTextInlines(string newText, string highlightText)
        {
            // Tokens are searched independently, so "int i" bolds every "int" and every "i", not
            // only the phrase.
            string[] highlightTextTokens = GetHighlightTokens(highlightText);

            // Bold pieces must be merged and sorted by start before FindAllTextInlines runs,
            // because it walks them left to right and assumes none overlap.
            List<TextInline> boldTextInlines = FindBoldTextInlines(newText, highlightTextTokens);
            List<TextInline> textInlineList = FindAllTextInlines(newText, boldTextInlines);
            return textInlineList;
        }

        /// <summary>
        /// Updates the inlines of the text block.
        /// </summary>
        /// <param name="textBlock">The text block.</param>
        /// <param name="textInlineList">The text inline list.</param>
        private static void UpdateTextBlockInlines(TextBlock textBlock, List<TextInline> textInlineList)
        {
            // All existing inlines are removed first, so each text change rebuilds the runs from
            // scratch rather than adding to them.
            textBlock.Inlines.Clear();
            foreach (var textInline in textInlineList)
            {
                if(textInline.IsBold == true)
                {
                    textBlock.Inlines.Add(new Run()
                    {
                        Text = textInline.Text,
                          FontWeight = FontWeights.Bold
                      }                      
                    );
                }
                else
                {
                    textBlock.Inlines.Add(new Run() { Text = textInline.Text });
                }
            }
        }

        /// <summary>
        /// Gets the highlight tokens. Token are created by separating the highlight text by space.
        /// </summary>
        /// <param name="highlightText">The highlight text.</param>
        /// <returns>the list of tokens</returns>
        private static string[] GetHighlightTokens(string highlightText)
        {
            string[] result = new string[0];

            if (string.IsNullOrEmpty(highlightText) == false)
            {
                // Only spaces separate tokens; tabs or other whitespace stay inside a token.
                highlightText = highlightText.Trim();
                // Consecutive spaces produce empty strings here, which RemoveEmptyTokens drops so
                // that no empty token reaches the search loop.
                result = highlightText.Split(' '); ;
                result = RemoveEmptyTokens(result);
            }
            return result;
        }

        /// <summary>
        /// Removes the empty tokens.
        /// </summary>
        /// <param name="tokens">The tokens.</param>
        /// <returns></returns>
        private static string[] RemoveEmptyTokens(string[] tokens)
        {
            List<string> list = new List<string>();
            foreach (string token in tokens)
            {
                if (string.IsNullOrEmpty(token) == false)
                {
                    list.Add(token);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Splits the text to bold text inlines.
        /// </summary>
        /// <param name="newText">New text.</param>
        /// <param name="hightlightTextTokens">The hightlight text tokens.</param>
        /// <param name="boldTextInlines">The bold text inlines.</param>
        private static void SplitTextToBoldTextInlines(string newText, string[] hightlightTextTokens, List<TextInline> boldTextInlines)
        {
            // Both text and token are upper-cased with the invariant culture when CaseSensitive is
            // false, and the inline keeps the upper-cased slice as its Text; only positions and
            // lengths are used later, so the displayed text keeps its original case.
            string text = CaseSensitive ? newText : newText.ToUpperInvariant();
            foreach (string hightlightTextToken in hightlightTextTokens)
            {
                string highlightText = CaseSensitive ? hightlightTextToken : hightlightTextToken.ToUpperInvariant();
                SplitTextToBoldTextInlines(text, highlightText, boldTextInlines);
            }
        }

        /// <summary>
        /// Splits the text to bold text inlines.
        /// </summary>
        /// <param name="newText">New text.</param>
        /// <param name="hightlightTextToken">The hightlight text tokens.</param>
        /// <param name="boldTextInlines">The bold text inlines.</param>
        private static void SplitTextToBoldTextInlines(string newText, string hightlightTextToken, List<TextInline> boldTextInlines)
        {
            // The step skips the full token length after each hit, so matches of one token never
            // overlap; for "aaa" and token "aa" only index 0 is found.
            for (int startIndex = 0; startIndex < newText.Length; startIndex += hightlightTextToken.Length)
            {
                // IndexOf returns the next hit at or after startIndex, and the loop increment then
                // moves past it.
                startIndex = newText.IndexOf(hightlightTextToken, startIndex, System.StringComparison.Ordinal);
                if(startIndex == -1)
                {
                    break;
                }

                string textToken = newText.Substring(startIndex, hightlightTextToken.Length);
                boldTextInlines.Add(new TextInline(){Text = textToken, StartIndex = startIndex, IsBold = true });
            }
        }

        /// <summary>
        /// Find all parts of the text as text inlines
        /// </summary>
        /// <param name="newText">New text.</param>
        /// <param name="boldTextInlines">The list of the bold text inlines.</param>
        /// <returns>the search blocks</returns>
        private static List<TextInline> FindAllTextInlines(string newText, List<TextInline> boldTextInlines)
        {
            List<TextInline> textInlineList = new List<TextInline>();
            int lastIndex = 0;
            foreach (var boldTextInline in boldTextInlines)
            {
                int startIndex = boldTextInline.StartIndex;
                // endIndex is exclusive; a bold piece at 8 with text "int" covers indexes 8 to 10
                // and sets lastIndex to 11.
                int endIndex = boldTextInline.StartIndex + boldTextInline.Text.Length;

                // The plain gap is empty when two bold pieces touch, and AddSubStringAsTextInline
                // skips it because startIndex equals endIndex.
                AddSubStringAsTextInline(newText, lastIndex, startIndex, false, textInlineList);
                AddSubStringAsTextInline(newText, startIndex, endIndex, true, textInlineList);

                lastIndex = endIndex;
            }

            // Add remaining endings ... 
            AddSubStringAsTextInline(newText, lastIndex, newText.Length, false, textInlineList);
            return textInlineList;
        }
       
        /// <summary>
        /// Find all inlines of the text which contains bold text.
        /// </summary>
        /// <param name="newText">New text.</param>
        /// <param name="hightlightTextTokens">The hightlight text tokens.</param>
        /// <returns>the list of the found search blocks</returns>
        private static List<TextInline> FindBoldTextInlines(string newText, string[] hightlightTextTokens)
        {
            List<TextInline> boldTextInlinesUnMerged = new List<TextInline>();
            SplitTextToBoldTextInlines(newText, hightlightTextTokens, boldTextInlinesUnMerged);
            // Sorting precedes merging because tokens are searched one after another, so the raw
            // list is grouped by token rather than by position.
            SortTextInlines(boldTextInlinesUnMerged);
            MergeOverlappingTextInlines(boldTextInlinesUnMerged);
            SortTextInlines(boldTextInlinesUnMerged);
            return boldTextInlinesUnMerged;
        }

        /// <summary>
        /// Split the text into sub strings by the specified index
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="endIndex">The end index.</param>
        /// <param name="textInlines">The text inlines to fill.</param>
        private static void AddSubStringAsTextInline(string text, int startIndex, int endIndex, bool isBold, List<TextInline> textInlines)
        {
            // Empty or reversed ranges add nothing; a reversed range would arise if bold pieces
            // overlapped.
            if (textInlines != null && startIndex < endIndex)
            {
                try
                {
                    string subString = text.Substring(startIndex, endIndex - startIndex);
                    textInlines.Add(new TextInline() { Text = subString, StartIndex = startIndex, IsBold = isBold });
                }
                catch
                {
                    // ignore
                }
            }
        }

        #region MergeOverlappingTextInlines

        /// <summary>
        /// Merges the overlapping text inlines
        /// </summary>
        /// <param name="textInlines">The text inlines.</param>
        /// <returns>the new list of text inlines</returns>
        /// <example>"int i" is the highlight text and 
        /// during bold searching we finde the following text inlines w
        /// ith this overlapping indexes:
        /// text="public int        Max(int value1, int value2)"
        /// </ Example
        /// public int        Max(int value1, int value2)
        ///      ↑   ↑ ↑  
        /// tokens: "int" "i"
        /// new bold text inlines:
        /// 1. start= 8 text="int"
        /// 2. start= 9 text="i"
        /// 3. start=15 text="int"
        /// 4. start=16 text="i"
        /// 5. start=20 text="int"
        /// 6. start=21 text="i"
        /// </example>
        private static void MergeOverlappingTextInlines(List<TextInline> textInlines)
        {
            List<TextInline> mergedTextInlines = new List<TextInline>();
            foreach (var textInline in textInlines)
            {
                // Each inline is compared only with the inlines before it in the unmerged list, so
                // the first of two overlapping hits keeps its full text.
                MergeTextInline(textInline, textInlines, mergedTextInlines);
            }

            textInlines.Clear();
            textInlines.AddRange(mergedTextInlines);
        }

        /// <summary>
        /// Merges the text inlines.
        /// </summary>
        /// <param name="textInline">The text inline.</param>
        /// <param name="textInlines">The text inlines.</param>
        /// <param name="mergedTextInlines">The merged text inlines.</param>
        private static void MergeTextInline(TextInline textInline, List<TextInline> textInlines, List<TextInline> mergedTextInlines)
        {
            TextInline overlappedTextInline = null;
            // An inline shortened past one earlier inline can still start inside another, so the
            // check repeats until no earlier inline holds its start.
            while (IsTextInlineOverlapping(textInline, textInlines, ref overlappedTextInline) == true)
            {
                // An inline fully covered by an earlier one cannot be shortened, so it is dropped
                // instead of being added.
                if (MergeTextInline(textInline, overlappedTextInline) == false)
                {
                    return;
                }
            }

            mergedTextInlines.Add(textInline);
        }

        /// <summary>
        /// Merges the text inline with overlapped text inline.
        /// </summary>
        /// <param name="textInline">The text inline.</param>
        /// <param name="overlappedTextInline">The overlapped text inline.</param>
        /// <returns>the result</returns>
        private static bool MergeTextInline(TextInline textInline, TextInline overlappedTextInline)
        {
            bool result = false;

            // calculate overalpping
            int shrinkedTextLength = ((overlappedTextInline.StartIndex + overlappedTextInline.Text.Length) - textInline.StartIndex);
            if(shrinkedTextLength > 0 && textInline.Text.Length > shrinkedTextLength)
            {
                // When this inline reaches past the earlier one, its start moves past the overlap;
                // "integer" at 9 overlapping "int" at 8 to 11 becomes "nteger" trimmed by 2 to
                // "teger" at 11.
                textInline.Text = textInline.Text.Substring(shrinkedTextLength);
                textInline.StartIndex += shrinkedTextLength;                
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is text inline overlapping] [the specified text inline].
        /// </summary>
        /// <param name="textInline">The text inline.</param>
        /// <param name="textInlines">The text inlines.</param>
        /// <param name="overalappedTextInline">The overalapped text inline.</param>
        /// <returns></returns>
        private static bool IsTextInlineOverlapping(TextInline textInline, List<TextInline> textInlines, ref TextInline overalappedTextInline)
        {
            bool result = false;
            foreach (var checkTextInline in textInlines)
            {
                // The search stops at the inline itself, so only earlier entries count as the
                // overlapped piece.
                if (checkTextInline == textInline)
                {
                    break;
                }

                // Only the start of this inline is tested, so an earlier inline that begins inside
                // this one is not treated as overlapping.
                if (textInline.StartIndex >= checkTextInline.StartIndex && textInline.StartIndex < checkTextInline.StartIndex + checkTextInline.Text.Length)
                {
                    overalappedTextInline = checkTextInline;
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Sorts the text inlines.
        /// </summary>
        /// <param name="textInlines">The bold text inlines.</param>
        /// <returns></returns>
        private static void SortTextInlines(List<TextInline> textInlines)
        {
            textInlines.Sort(delegate(HighlightedText.TextInline x, HighlightedText.TextInline y)
            {
                return x.StartIndex.CompareTo(y.StartIndex);
            });            
        }

        #endregion # MergeOverlappingTextInlines

        #endregion Highlight Text

        /// <summary>
        /// Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(HighlightedText), new UIPropertyMetadata(string.Empty, TextChanged));
        
        /// <summary>
        /// Represents a text with information about start index and bold attribute
        /// </summary>        
        public class TextInline
        {
            /// <summary>
            /// Gets or sets the start index.
            /// </summary>
            /// <value>The start index.</value>
            public int StartIndex { get; set; }

            /// <summary>
            /// Gets or sets the text.
            /// </summary>
            /// <value>The text.</value>
            public string Text { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is bold.
            /// </summary>
            /// <value><c>true</c> if this instance is bold; otherwise, <c>false</c>.</value>
            public bool IsBold { get; set; }
        }
    }
}
