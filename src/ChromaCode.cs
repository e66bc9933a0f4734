/*
 * Extends the WPF RichTextBox into a code editor that colors text through a DocumentService and
 * keeps a DocumentText dependency property in step with the document's plain text. Typing marks
 * the caret paragraph dirty, and a 500 ms timer highlights that paragraph once typing pauses.
 * Moving the caret by key or mouse, or pressing Return, highlights a dirty paragraph at once.
 * Paste and copy only set flags, which the next text change acts on. The m_InternalUpdate flag is
 * shared by the text sync and the highlighting, so changes the control makes itself are not fed
 * back into DocumentText or into the document.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ChromaCode.Services;
using ChromaCode.Extensions;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media;
namespace ChromaCode
{
    public class ChromaCode : RichTextBox
    {
        /// <summary>
        /// Owns the rules given to LoadRules and does the formatting for each DoHighlight call.
        /// </summary>
        private DocumentService m_Service = new DocumentService();
        /// <summary>
        /// Set while the control itself changes the document or DocumentText, so OnTextChanged and
        /// OnDocumentTextChanged skip their sync and do not keep triggering each other.
        /// </summary>
        private bool m_InternalUpdate;
        private Paragraph m_StartParagraph;
        private DispatcherTimer m_HighlightTimer = new DispatcherTimer();
        /// <summary>
        /// True once the caret paragraph has been edited and not yet highlighted; DoHighlight
        /// resets it even when highlighting is disabled.
        /// </summary>
        private bool m_ParagraphDirty;
        /// <summary>
        /// Set by a copy and consumed by the next OnTextChanged, which highlights the caret
        /// paragraph and then clears it.
        /// </summary>
        private bool m_RefreshParagraphOnTextChange;
        /// <summary>
        /// Set by a paste and consumed by the next OnTextChanged, which re-highlights every
        /// top-level paragraph and then clears it.
        /// </summary>
        private bool m_RefreshWholeDocOnTextChange;
        /// <summary>
        /// Two-way bridge to the plain text: user edits write it from OnTextChanged, and an outside
        /// SetValue replaces the document text through OnDocumentTextChanged.
        /// </summary>
        private static readonly DependencyProperty DocumentTextProperty = DependencyProperty.Register("DocumentText", typeof(string), typeof(ChromaCode), new PropertyMetadata(new PropertyChangedCallback(OnDocumentTextChanged)));
        private static readonly DependencyProperty EnableHighlightingProperty = DependencyProperty.Register("EnableHighlighting", typeof(bool), typeof(ChromaCode), new PropertyMetadata(new PropertyChangedCallback(OnEnableHighlightingChanged)));
        public ChromaCode()
        {
            m_HighlightTimer.Tick += new EventHandler(m_HighlightTimer_Tick);
            // Each key down stops the timer and each key up starts it again, so the tick comes 500
            // ms after the last key is released, unless another key goes down meanwhile.
            m_HighlightTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            m_InternalUpdate = false;
            m_ParagraphDirty = false;
            m_RefreshParagraphOnTextChange = false;
            m_RefreshWholeDocOnTextChange = false;
            m_StartParagraph = CaretPosition.Paragraph;
            // Pasting and copying only set flags here; the re-highlighting waits for the next
            // OnTextChanged, by which time a paste's text is already in the document.
            DataObject.AddPastingHandler(this, new DataObjectPastingEventHandler(ChromaCodePasteHandler));
            DataObject.AddCopyingHandler(this, new DataObjectCopyingEventHandler(ChromaCodeCopyHandler));
        }
        public string DocumentText
        {
            get
            {
                return (string)GetValue(DocumentTextProperty);
            }
            set
            {
                SetValue(DocumentTextProperty, value);
            }
        }
        public bool EnableHighlighting
        {
            get
            {
                return (bool)GetValue(EnableHighlightingProperty);
            }
            set
            {
                SetValue(EnableHighlightingProperty, value);
            }
        }
        public void LoadRules(string ruleXml)
        {
            m_Service.LoadRules(ruleXml);
        }
        /// <summary>
        /// Highlights one paragraph in paragraph-only mode; a null paragraph is ignored.
        /// </summary>
        public void DoHighlight(Paragraph paragraphToHighlight)
        {
            DoHighlight(paragraphToHighlight, false);
        }
        /// <summary>
        /// Walks the top-level blocks only, so paragraphs nested in lists, tables or sections are
        /// not visited here; each paragraph found is passed with highlightWholeDoc true.
        /// </summary>
        public void RefreshDocumentHighlighting()
        {
            Block block = Document.Blocks.FirstBlock;
            while (block != null)
            {
                if (block is Paragraph)
                {
                    Paragraph paragraphToHighlight = (Paragraph)block;
                    DoHighlight(paragraphToHighlight, true);
                }
                block = block.NextBlock;
            }
        }
        /// <summary>
        /// Copies the document's plain text into DocumentText, with m_InternalUpdate set so
        /// OnDocumentTextChanged does not write it back, then runs any refresh that a paste or copy
        /// requested. Changes made while m_InternalUpdate is already set, such as highlighting,
        /// skip all of this but still reach the base handler.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!m_InternalUpdate)
            {
                m_InternalUpdate = true;
                TextRange documentRange = new TextRange(Document.ContentStart, Document.ContentEnd);
                DocumentText = documentRange.Text;
                if (m_RefreshParagraphOnTextChange)
                {
                    DoHighlight(CaretPosition.Paragraph);
                    m_RefreshParagraphOnTextChange = false;
                }
                if (m_RefreshWholeDocOnTextChange)
                {
                    RefreshDocumentHighlighting();
                    m_RefreshWholeDocOnTextChange = false;
                }
                m_InternalUpdate = false;
            }
            base.OnTextChanged(e);
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            m_HighlightTimer.Start();
            base.OnKeyUp(e);
        }
        /// <summary>
        /// Preview runs before the key takes effect, so a dirty paragraph is highlighted while the
        /// caret is still in it; both movement keys and Return close out the paragraph being left.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            m_HighlightTimer.Stop();
            // Edits by Backspace and Delete also count as dirtying the paragraph.
            if ((e.Key == Key.Back) || (e.Key == Key.Delete))
            {
                m_ParagraphDirty = true;
            }
            if (IsMovementKey(e.Key) && m_ParagraphDirty)
            {
                DoHighlight(CaretPosition.Paragraph);
            }
            m_StartParagraph = CaretPosition.Paragraph;

            if ((e.Key == Key.Return) && m_ParagraphDirty)
            {
                DoHighlight(CaretPosition.Paragraph, false);
            }

            base.OnPreviewKeyDown(e);
        }
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // Resets the characters on either side of the caret to plain black before the new
            // character goes in, so the new character does not pick up a neighbouring token's
            // color or style.
            ClearCaretHighlight();
            m_ParagraphDirty = true;
            base.OnTextInput(e);
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            m_StartParagraph = CaretPosition.Paragraph;
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Highlights a dirty paragraph before the click moves the caret away, while CaretPosition
        /// still points into that paragraph.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (m_ParagraphDirty)
            {
                DoHighlight(CaretPosition.Paragraph);
            }
            base.OnPreviewMouseDown(e);
        }
        private void ClearCaretHighlight()
        {
            TextPointer tpLastChar = CaretPosition.GetInsertationPointAtOffset(-1);
            TextPointer tpCharAfter = CaretPosition.GetInsertationPointAtOffset(1);
            // If either pointer comes back null, nothing is cleared.
            if ((tpLastChar != null) && (tpCharAfter != null))
            {
                TextRange range = new TextRange(tpLastChar, tpCharAfter);
                range.ClearAllProperties();
                range.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
            }
        }
        /// <summary>
        /// Wraps the service call in BeginChange and EndChange so the formatting forms a single
        /// change block. m_InternalUpdate stays set across both calls, so any TextChanged caused by
        /// the formatting neither resyncs DocumentText nor runs the paste and copy refreshes. With
        /// highlighting disabled, the method still clears m_ParagraphDirty, so the paragraph is not
        /// tried again.
        /// </summary>
        private void DoHighlight(Paragraph paragraphToHighlight, bool highlightWholeDoc)
        {
            if (paragraphToHighlight != null)
            {

                if (EnableHighlighting)
                {
                    m_InternalUpdate = true;
                    BeginChange();
                    m_Service.HighlightRange(paragraphToHighlight, highlightWholeDoc);
                    EndChange();
                    m_InternalUpdate = false;
                }
                m_ParagraphDirty = false;
            }
        }
        /// <summary>
        /// Only the arrow keys, Home, End, PageUp and PageDown count; every other key returns
        /// false.
        /// </summary>
        private bool IsMovementKey(Key key)
        {
            switch (key)
            {
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                return true;
                default:
                return false;
            }
        }

        /// <summary>
        /// Highlights the caret paragraph whether or not it is dirty, then stops, so the timer
        /// fires once per pause.
        /// </summary>
        private void m_HighlightTimer_Tick(object sender, EventArgs e)
        {
            DoHighlight(CaretPosition.Paragraph, false);
            m_HighlightTimer.Stop();
        }
        /// <summary>
        /// Replaces the whole document with the new value as plain text, which drops all
        /// formatting; this is skipped during the control's own sync and for null values. The
        /// replacement raises OnTextChanged, which writes the text back with m_InternalUpdate set,
        /// so this callback does not run again.
        /// </summary>
        private static void OnDocumentTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ChromaCode cc = (ChromaCode)sender;
            if ((cc.m_InternalUpdate == false) && (e.NewValue != null))
            {
                TextRange tr = new TextRange(cc.Document.ContentStart, cc.Document.ContentEnd);
                tr.Text = e.NewValue.ToString();
            }
        }
        /// <summary>
        /// A non-bool value counts as false. Turning highlighting on re-colors every top-level
        /// paragraph, while turning it off clears all formatting across the document.
        /// </summary>
        public static void OnEnableHighlightingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ChromaCode cc = (ChromaCode)sender;
            if (e.NewValue != null)
            {
                bool enableHighlighting = false;
                if (e.NewValue is bool)
                {
                    enableHighlighting = (bool)e.NewValue;
                }
                if (enableHighlighting)
                {
                    cc.RefreshDocumentHighlighting();
                }
                else
                {
                    TextRange docRange = new TextRange(cc.Document.ContentStart, cc.Document.ContentEnd);
                    docRange.ClearAllProperties();
                }
            }
        }
        private void ChromaCodePasteHandler(object sender, DataObjectPastingEventArgs e)
        {
            m_RefreshWholeDocOnTextChange = true;
        }
        private void ChromaCodeCopyHandler(object sender, DataObjectCopyingEventArgs e)
        {
            m_RefreshParagraphOnTextChange = true;
        }
    }
}
