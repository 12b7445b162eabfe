/*
 * Supplies a CQL script editor in which syntax highlighting comes from an embedded XSHD
 * definition. Table names and user-defined type names are coloured by two NameColorizer line
 * transformers. Callers push known names through SetTableNames and SetUdtNames, which replace a
 * colorizer's name set and redraw the view. Completion entries get an image and text colour by
 * item kind from CassandraSyntaxColorSchema.
 */
using System;
using System.IO;
using System.Xml;
using AvaloniaEdit.Highlighting;
using AvaloniaEdit.Highlighting.Xshd;
using ALRATO.MVPCommon.ScriptEditor;
using ALRATO.Views.AvaloniaUI;

namespace Cassandra.AvaloniaUI
{
    /// <summary>
    /// Defines fixed colours and images for each completion kind. The images load once when the
    /// class is first touched, while the colours are recreated on each read.
    /// </summary>
    static class CassandraSyntaxColorSchema
    {
        #region table
        static internal System.Drawing.Color TableColor { get { return System.Drawing.Color.SteelBlue; } }
        static internal System.Drawing.Color UdtColor { get { return System.Drawing.Color.SteelBlue; } }
        static internal System.Drawing.Color FieldColor { get { return System.Drawing.Color.Green; } }
        static internal Avalonia.Media.IImage TableImage { get; } = CassandraImageLoader.GetAvaloniaImage("table.png");
        static internal Avalonia.Media.IImage UdtImage { get; } = CassandraImageLoader.GetAvaloniaImage("UserType.png");
        static internal Avalonia.Media.IImage FieldImage { get; } = CassandraImageLoader.GetAvaloniaImage("table_column.png");
        static internal Avalonia.Media.IImage FieldPrimaryKeyImage { get; } = CassandraImageLoader.GetAvaloniaImage("table_column_key.png");
        #endregion
        #region keyword
        /// <summary>
        /// Keywords and snippets therefore appear in completion lists with a colour but no image.
        /// </summary>
        static internal Avalonia.Media.IImage KeywordImage { get { return null; } }
        static internal System.Drawing.Color KeywordColor { get { return System.Drawing.Color.Blue; } }
        #endregion
        #region ident
        static internal System.Drawing.Color IdentColor { get { return System.Drawing.Color.Green; } }
        #endregion
        #region function
        static internal Avalonia.Media.IImage FunctionImage { get; } = CassandraImageLoader.GetAvaloniaImage("function.png");
        static internal System.Drawing.Color FunctionColor { get { return System.Drawing.Color.Maroon; } }
        #endregion
    }

    public class CqlEditorControl : ScriptEditorControlBase
    {
        /// <summary>
        /// Parsed once by the static constructor and shared by every editor instance.
        /// </summary>
        static readonly IHighlightingDefinition gCassandraHighlighting;

        #region Static Constructor
        static CqlEditorControl()
        {
            // The resource name must match the embedded XSHD path exactly, or the type's static
            // initialisation fails.
            using (Stream s = typeof(CqlEditorControl).Assembly.GetManifestResourceStream("Cassandra.AvaloniaUI.UserControls.CqlEditorControl.cassandra-cql-black.xshd"))
            {
                using (XmlTextReader reader = new XmlTextReader(s))
                {
                    gCassandraHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                }
            }
        }
        #endregion

        #region Constructor
        public CqlEditorControl()
        {
            mTextBox.SyntaxHighlighting = gCassandraHighlighting;
            // Registering both colorizers as line transformers makes every rendered line pass
            // through them, on top of the highlighting definition.
            mTextBox.TextArea.TextView.LineTransformers.Add(mTableNames);
            mTextBox.TextArea.TextView.LineTransformers.Add(mUdtNames);
        }
        #endregion

        #region Public methods
        internal void SetTableNames(System.Collections.Generic.IEnumerable<String> names)
        {
            mTableNames.SetNames(names);
            // A redraw is needed because swapping the name set alone does not invalidate lines
            // that are already rendered.
            mTextBox.TextArea.TextView.Redraw();
        }

        internal void SetUdtNames(System.Collections.Generic.IEnumerable<String> names)
        {
            mUdtNames.SetNames(names);
            mTextBox.TextArea.TextView.Redraw();
        }
        #endregion

        private readonly NameColorizer mTableNames = new NameColorizer(CassandraSyntaxColorSchema.TableColor);
        private readonly NameColorizer mUdtNames = new NameColorizer(CassandraSyntaxColorSchema.UdtColor);

        #region Protected methods
        /// <summary>
        /// Copies the item's text and behaviour fields, then picks an image and colour by kind.
        /// Kinds not listed keep the CompletionData defaults.
        /// </summary>
        protected override CompletionData CreateCompletionData(CompletionItem item)
        {
            var completionData = new CompletionData(item.Text)
            {
                Description = item.Description,
                Priority = item.Priority,
                ShowCompleteWindowWhenDone = item.ShowCompleteWindowWhenDone,
                PreferredCursorOffset = item.PreferredCursorOffset
            };
            switch (item.ItemKind)
            {
                case "snippet":
                case "keyword":
                    completionData.Image = CassandraSyntaxColorSchema.KeywordImage;
                    completionData.ForeColor = CassandraSyntaxColorSchema.KeywordColor.ToSolidBrush();
                    break;
                case "function":
                    completionData.Image = CassandraSyntaxColorSchema.FunctionImage;
                    completionData.ForeColor = CassandraSyntaxColorSchema.FunctionColor.ToSolidBrush();
                    break;
                case "table":
                    completionData.Image = CassandraSyntaxColorSchema.TableImage;
                    completionData.ForeColor = CassandraSyntaxColorSchema.TableColor.ToSolidBrush();
                    break;
                case "field":
                    completionData.Image = CassandraSyntaxColorSchema.FieldImage;
                    completionData.ForeColor = CassandraSyntaxColorSchema.FieldColor.ToSolidBrush();
                    break;
                // Primary-key fields share the field colour and differ only by the key image.
                case "pkfield":
                    completionData.Image = CassandraSyntaxColorSchema.FieldPrimaryKeyImage;
                    completionData.ForeColor = CassandraSyntaxColorSchema.FieldColor.ToSolidBrush();
                    break;
                case "udt":
                    completionData.Image = CassandraSyntaxColorSchema.UdtImage;
                    completionData.ForeColor = CassandraSyntaxColorSchema.UdtColor.ToSolidBrush();
                    break;
            }
            return completionData;
        }
        #endregion
    }

    /// <summary>
    /// Shows the identifiers that match one of its names, ignoring case, in its colour.
    /// </summary>
    class NameColorizer : AvaloniaEdit.Rendering.DocumentColorizingTransformer
    {
        /// <summary>
        /// Matches whole identifiers, so the name "users" does not colour part of "users_old".
        /// </summary>
        static readonly System.Text.RegularExpressions.Regex gIdentRegex = new System.Text.RegularExpressions.Regex(@"[A-Za-z_][A-Za-z0-9_]*");
        readonly Avalonia.Media.IBrush mBrush;
        System.Collections.Generic.HashSet<string> mNames = new System.Collections.Generic.HashSet<string>();

        internal NameColorizer(System.Drawing.Color color)
        {
            mBrush = color.ToSolidBrush();
        }

        internal void SetNames(System.Collections.Generic.IEnumerable<string> names)
        {
            // Builds a new case-insensitive set instead of mutating the old one, so colouring
            // always uses a complete set. A null sequence throws.
            mNames = new System.Collections.Generic.HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
        }

        protected override void ColorizeLine(AvaloniaEdit.Document.DocumentLine line)
        {
            string text = CurrentContext.Document.GetText(line);
            // Each matched identifier is looked up and, on a hit, recoloured at document offsets.
            // For example, in "SELECT * FROM users" with names {Users}, "users" matches at index
            // 14 with length 5, so offsets line.Offset+14 to line.Offset+19 are coloured.
            foreach (System.Text.RegularExpressions.Match match in gIdentRegex.Matches(text))
                if (mNames.Contains(match.Value))
                    ChangeLinePart(line.Offset + match.Index, line.Offset + match.Index + match.Length,
                        element => element.TextRunProperties.SetForegroundBrush(mBrush));
        }
    }
}
