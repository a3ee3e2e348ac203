/*
 * Tree node for a form section: a schema element whose children are fields and nested sections.
 * Elements builds that child list lazily, using the Root to resolve child types.
 * InitializeCommands binds three commands to the node: add a field, add a section and delete the
 * node. It also merges the two add commands into the node's command bar. Both add commands ask for
 * a name, build the element through TreeView.Root, append it to Elements and refresh the tree. The
 * node is edited with SectionEditor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using MergeAction = JALLELIX.Windows.Forms.Commands.MergeAction;

namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	public class Section : Element, IElementCollection
	{
		#region Constructor

		public Section(ElementTree treeView, Root root, XmlSchemaElement element)
			: base(treeView, element)
		{
			this.root = root;
		}

		#endregion

		#region Protected Override Methods

		/// <summary>
		/// QueryState reads this each time command state is queried, so overriding it to return
		/// false disables New Field for that node type.
		/// </summary>
		protected virtual bool AllowNewField
		{
			get { return true; }
		}

		protected virtual bool AllowNewSection
		{
			get { return true; }
		}

		protected override void InitializeCommands()
		{
			base.InitializeCommands ();

			CommandBinding newField = new CommandBinding (NewField);
			newField.QueryState += delegate(QueryStateEventArgs e) { e.CanExecute = AllowNewField; };
			newField.Execute += delegate(ExecuteEventArgs e) {
				using(InputDialog d = new InputDialog())
				{
					d.InputEntry = Resources.GetString ("New_", "Field");
					d.InputEntryDescription = Resources.GetString ("Label_", "PleaseEnterFormFieldName");
					d.ValidateInput +=
						delegate (object sender, ErrorEventArgs args)
						{
							// The input is rejected when it is empty or only whitespace, and then
							// when it contains any space, such as "first name". Cancel together
							// with an ErrorMessage marks the entry as invalid.
							if (d.InputEntry.Trim().Length == 0)
							{
								args.ErrorMessage = Resources.GetString("Error_", "PleaseEnterFormFieldName");
								args.Cancel = true;
							}
							else if (d.InputEntry.Contains(" "))
							{
								args.ErrorMessage = Resources.GetString("Error_", "PleaseDoNotUseSpacesInFieldNames");
								args.Cancel = true;
							}
						};
					if (d.ShowDialog(TreeView) == DialogResult.OK)
					{
						// The new field is a string-typed element named exactly as entered,
						// untrimmed.
						Element field = TreeView.Root.CreateElement(d.InputEntry, XmlTypeCode.String);
						this.Elements.Add(field);
						TreeView.RefreshData();
					}
				}
				e.Handled = true;
			};
			CommandBindings.Add(newField);

			CommandBinding newSection = new CommandBinding(NewSection);
			newSection.QueryState += delegate(QueryStateEventArgs e) { e.CanExecute = AllowNewSection; };
			newSection.Execute += delegate(ExecuteEventArgs e) 
			{
                using (NewSectionDialog d = new NewSectionDialog())
                {
                    if (d.ShowDialog(TreeView) == DialogResult.OK)
                    {
                        // The cast expects CreateElement to return a Section for an element
                        // created with an empty type name; anything else throws
                        // InvalidCastException here.
                        Element section = TreeView.Root.CreateElement(d.SectionName, string.Empty);
                        Section createdSection = (Section)section;
                        // A detail section gets two child sections, Template and Data, before it
                        // is attached to this node.
                        if (d.CreateAsDetailSection)
                        {
                            Element templateSection = TreeView.Root.CreateElement("Template", string.Empty);
                            createdSection.Elements.Add(templateSection);

                            Element dataSection = TreeView.Root.CreateElement("Data", string.Empty);
                            createdSection.Elements.Add(dataSection);
                        }

                        this.Elements.Add(section);
                        TreeView.RefreshData();
                    }
                }
				e.Handled = true;
			};
			CommandBindings.Add(newSection);

			CommandBinding delete = new CommandBinding(CommandStore.Delete);
			// Delete is allowed only when the selected node has a parent, so the tree's top node
			// can't be deleted.
			delete.QueryState += delegate(QueryStateEventArgs e) { e.CanExecute = TreeView.SelectedNode.Parent != null; };
			delete.Execute += delegate(ExecuteEventArgs e) { TreeView.Delete(this); e.Handled = true; };
			CommandBindings.Add(delete);

			CommandBarItem newFieldItem = new CommandBarItem(NewField);
			newFieldItem.MergeAction = MergeAction.Insert;
			CommandBarItem newSectionItem = new CommandBarItem(NewSection);
			newSectionItem.MergeAction = MergeAction.Insert;
			// With the Insert merge action, New Section and New Field are added into the command
			// bar items inherited from the base class.
			CommandBarItem.MergeCommandBarItems(new CommandBarItem[] { newSectionItem, newFieldItem }, CommandBarItems);
		}

		#endregion

		#region Protected Member Variables

		/// <summary>
		/// This resolver is used when Elements is first built; by default it is the Root passed to
		/// the constructor.
		/// </summary>
		protected virtual ITypeResolver TypeResolver
		{
			get { return root; }
		}

		#endregion

		#region Public Methods

		public ElementCollection Elements
		{
			get
			{
				// The collection is built once, on first access, from GetChildElements and then
				// reused, and GetChilds returns this same instance.
				if (elements == null)
				{
					elements = new ElementCollection(TreeView, GetChildElements(), TypeResolver);
				}
				return elements;
			}
		}

		public Root Root
		{
			get { return root; }
		}

		#endregion

		#region Public Filter Commands

		/// <summary>
		/// These command names are bound in InitializeCommands and used to create the command bar
		/// items.
		/// </summary>
		public const string NewField = "FormDataEditor.NewField";
		public const string NewSection = "FormDataEditor.NewSection";

		#endregion

		#region Public Override Methods / Properties

		public override string IconName
		{
			get { return "Icon_FormSection"; }
		}

		public override Type TypeEditor
		{
			get { return typeof(SectionEditor); }
		}

		public override IList<Element> GetChilds()
		{
			return this.Elements;
		}

		#endregion

		#region Private Member Variables

		private ElementCollection elements;
		private Root root;
		#endregion
	}
}
