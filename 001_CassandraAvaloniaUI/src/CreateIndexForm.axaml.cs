/*
 * Avalonia dialog behind the create/edit index view: it loads its markup, looks up named controls
 * and wraps each in a view-control interface from the injected factory. A presenter then reads and
 * drives the dialog only through those ICreateIndexView properties, while DialogControlBase
 * handles hosting and the title.
 */
using System;





using System.Windows;



using ALRATO.Utils;

using ALRATO.MVP.Views.ViewControl;

using ALRATO.Views.AvaloniaUI;



using NoSQLManager.Cassandra.Views;



using Avalonia.Controls;

using Avalonia.Markup.Xaml;





namespace Cassandra.AvaloniaUI

    {
    public class CreateIndexForm : DialogControlBase, ICreateIndexView

        {

		/// <summary>
		/// Loads the markup only; no view controls are created, so every interface property stays
		/// null when this constructor is used.
		/// </summary>
		public CreateIndexForm()

			{

			InitializeComponent();

			}



		public CreateIndexForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost) : base(dialogHost)

			{

			// The markup must load first, because each FindControlEx call searches the loaded
			// control tree by name.
			this.InitializeComponent();

			ComboBox columnNameBox = this.FindControlEx<ComboBox>("columnNameBox");

			// The column name box is the control that receives initial focus.
			this.PrepareFocusedControl(columnNameBox);

			FieldName = viewControlFactory.Create(columnNameBox);

			KeysIndex = viewControlFactory.Create(this.FindControlEx<CheckBox>("indexOnKeysBox"));

			ValuesIndex = viewControlFactory.Create(this.FindControlEx<CheckBox>("indexOnValuesBox"));

			EntriesIndex = viewControlFactory.Create(this.FindControlEx<CheckBox>("entriesIndexBox"));

			FullIndex = viewControlFactory.Create(this.FindControlEx<CheckBox>("fullIndexBox"));

			IndexName = viewControlFactory.Create(this.FindControlEx<TextBox>("indexNameBox"));

			ClassName = viewControlFactory.CreateComboBox(this.FindControlEx<TextBox>("classNameBox"));

			Options = viewControlFactory.Create(this.FindControlEx<CqlEditorControl>("optionsBox"));

			Ok = viewControlFactory.Create(this.FindControlEx<Button>("okButton"));

			Cancel = viewControlFactory.Create(this.FindControlEx<Button>("cancelButton"));

			ShowCommand = viewControlFactory.Create(this.FindControlEx<Button>("showCqlButton"));

			}



		#region ICreateIndexView Members


		public void SetEditMode(bool editMode)
			{
			// The flag only picks the title text, for example true gives "Edit Index"; it changes
			// no control state.
			SetTitle(editMode ? "Edit Index" : "New Index", true);
			}


		/// <summary>
		/// These get-only properties are set once in the factory-based constructor and never
		/// reassigned.
		/// </summary>
		public ITextViewControl IndexName
			{
			get;
			}

		public IComboEditViewControl ClassName
			{
			get;
			}

		public IComboEditViewControl FieldName
			{
			get;
			}

		public ITextViewControl Options
			{
			get;
			}

		public ICheckViewControl KeysIndex
			{
			get;
			}

		public ICheckViewControl ValuesIndex
			{
			get;
			}

		public IButtonViewControl ShowCommand
			{
			get;
			}

		public ICheckViewControl EntriesIndex
			{
			get;
			}

		public ICheckViewControl FullIndex
			{
			get;
			}

		#endregion



		#region Avalonia Init
		private void InitializeComponent()
			{
			AvaloniaXamlLoader.Load(this);
            }
        #endregion
        }
    }
