/*
 * Serves as the Avalonia child form for a view editor. It finds its XAML controls by name and
 * wraps the buttons, the row limit box and the CQL editor through the supplied factory, so a
 * presenter can drive them. It also swaps the data area between a wait panel, a data editor and an
 * error panel. Tab switches raise OnActivePageChanged, but setting ActivePage from code does not.
 * Only the two-argument constructor fills the data editor and the wrapped controls; with the
 * parameterless one alone they stay null.
 */
using System;
using System.Drawing;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views;
using ALRATO.Views.AvaloniaUI;
using Control = Avalonia.Controls.Control;
using KeyEventArgs = Avalonia.Input.KeyEventArgs;
using Orientation = Avalonia.Layout.Orientation;

namespace Cassandra.AvaloniaUI
{
    using NoSQLManager.Cassandra.Views;

    /// <summary>
    /// Представление для работы с режимом - редактор представления.
    /// </summary>
    public class ViewEditorForm : ChildFormBase, IViewEditorView
    {
        #region Fields

        /// <summary>
        /// Starts true so that any tab selection change handled while the XAML is loading is not
        /// reported through OnActivePageChanged. The ActivePage setter also sets it for the same
        /// reason.
        /// </summary>
        private bool mLockActivePageChangeEvent = true;

        private readonly WaitControl mWaitPanel;

        private readonly TabControl mMainTabControl;

        private readonly TabItem mViewPage;

        private readonly TabItem mDataPage;

        private readonly Panel mDataEditorPanel;

        private readonly ALRATO.Views.AvaloniaUI.ErrorControl mDataErrorPanel;

        private readonly CqlEditorControl mViewCql;

        private readonly DataEditorControl2 mDataEditor;

        #endregion Fields

        public ViewEditorForm()
        {
            InitializeComponent();
            // Cleared once loading is done, so later tab switches by the user raise
            // OnActivePageChanged.
            mLockActivePageChangeEvent = false;

            mMainTabControl = this.FindControlEx<TabControl>("mainTabControl");
            mViewPage = this.FindControlEx<TabItem>("viewPage");
            mDataPage = this.FindControlEx<TabItem>("dataPage");
            mDataEditorPanel = this.FindControlEx<Panel>("dataEditorPanel");
            mViewCql = this.FindControlEx<CqlEditorControl>("cqlEditor");
            // The error and wait panels exist only in code and are reused. StartLoadData and
            // EndLoadData swap them into dataEditorPanel as needed.
            mDataErrorPanel = new ErrorControl
            {
                Width = 500,
                Height = 100,
                HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Top
            };
            mWaitPanel = new WaitControl
            {
                Margin = new Avalonia.Thickness(12, 12, 0, 0),
                Message = "Querying view data..."
            };
        }

        public ViewEditorForm(IViewControlFactory viewControlFactory, ALRATO.DI.IDIContainer dIContainer) : this()
        {
            // The data editor is built only here, so DataEditor returns null if only the
            // parameterless constructor ran.
            mDataEditor = new DataEditorControl2(viewControlFactory, dIContainer);
            RefreshControl = viewControlFactory.Create(this.FindControlEx<Button>("refreshButton"));
            ApplyControl = viewControlFactory.Create(this.FindControlEx<Button>("applyChangesButton"));
            AbortDataLoadingControl = viewControlFactory.Create(mWaitPanel.AbortButton);
            var btnExportData = this.FindControlEx<Button>("exportDataButton");
            btnExportData.HidePreviousSeparatorIfHidden();
            ExportDataControl = viewControlFactory.Create(btnExportData);
            var txtLimitLabel = this.FindControlEx<TextBlock>("limitLabel");
            txtLimitLabel.HidePreviousSeparatorIfHidden();
            // The limit box is wrapped together with its label, so the presenter handles both as
            // one control.
            DataLimitControl = viewControlFactory.Create(this.FindControlEx<NumericBox>("limitValue"),
                txtLimitLabel);
            RefreshDataControl = viewControlFactory.Create(this.FindControlEx<Button>("reloadDataButton"));
            // The CQL editor is wrapped with null as the factory's second argument.
            CQLControl = viewControlFactory.Create(mViewCql, null);
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        #region IViewEditorView Members

        public void SetEditMode(bool editMode)
        {
            // The data tab is shown only in edit mode; the view tab stays visible in both modes.
            mDataPage.IsVisible = editMode;
        }

        public void StartLoadData()
        {
            // Clears the panel first, so the wait panel is the only child while data loads.
            mDataEditorPanel.Children.Clear();
            mDataEditorPanel.Children.Add(mWaitPanel);
        }

        public void EndLoadData(string errorMessage)
        {
            // The message is set even on success, so the error panel never keeps the text of an
            // earlier failure.
            mDataErrorPanel.Message = errorMessage;
            mDataEditorPanel.Children.Clear();
            // Only an exactly empty string shows the data editor. Any other value, including null,
            // shows the error panel with that message.
            if (errorMessage == string.Empty)
                mDataEditorPanel.Children.Add(mDataEditor);
            else
                mDataEditorPanel.Children.Add(mDataErrorPanel);
        }

        #endregion IViewEditorView Members

        #region ChildFormBase Members

        protected override Bitmap GetGlyph()
        {
            return CassandraImageLoader.GetImage("view.png");
        }

        #endregion ChildFormBase Members

        #region IViewEditorView Members

        public IButtonViewControl ApplyControl { get; }

        public IButtonViewControl RefreshControl { get; }

        public IButtonViewControl AbortDataLoadingControl { get; }

        public IButtonViewControl RefreshDataControl { get; }

        public INumberViewControl DataLimitControl { get; }

        public IButtonViewControl ExportDataControl { get; }

        public ITextViewControl CQLControl { get; }

        public IDataEditorView DataEditor => mDataEditor;

        public ViewEditorViewPage ActivePage
        {
            get
            {
                // Maps the selected tab to the enum. If neither page is selected, for example when
                // there is no selection, it throws ArgumentOutOfRangeException.
                if (mMainTabControl.SelectedItem == mViewPage)
                    return ViewEditorViewPage.View;
                else if (mMainTabControl.SelectedItem == mDataPage)
                    return ViewEditorViewPage.Data;
                else
                    throw new ArgumentOutOfRangeException();
            }

            set
            {
                TabItem targetPage;
                switch (value)
                {
                    case ViewEditorViewPage.View:
                        targetPage = mViewPage;
                        break;

                    case ViewEditorViewPage.Data:
                        targetPage = mDataPage;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(value));
                }
                // The selection changes only when the target tab differs, and the lock is held
                // around the assignment. As a result, a page switch made from code does not raise
                // OnActivePageChanged.
                if (mMainTabControl.SelectedItem != targetPage)
                {
                    mLockActivePageChangeEvent = true;
                    mMainTabControl.SelectedItem = targetPage;
                    mLockActivePageChangeEvent = false;
                }
            }
        }

        #endregion IViewEditorView Members

        #region IViewEditorView Events

        /// <summary>
        /// Carries no arguments, so handlers read ActivePage to learn which tab is now selected.
        /// </summary>
        public event ViewEditorViewPageChanged OnActivePageChanged;

        #endregion IViewEditorView Events

        #region Pages changed

        /// <summary>
        /// Passes tab selection changes on as OnActivePageChanged, unless
        /// mLockActivePageChangeEvent marks the change as coming from loading or from the
        /// ActivePage setter.
        /// </summary>
        private void TabControl_SelectedPageChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mLockActivePageChangeEvent)
            {
                OnActivePageChanged?.Invoke();
            }
        }

        #endregion Pages changed
    }
}
