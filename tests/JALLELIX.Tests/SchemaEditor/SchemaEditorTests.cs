/*
 * Tests for the XmlSchemaEditor that load schema text into an editor on a shown form and then
 * drive it as a user would, by selecting tree nodes, running commands through CommandManager, and
 * filling dialogs and editor controls. Load builds the editor and its tree, Node finds a node by
 * path, and Save writes the edited schema back out as text. Each test then checks the tree through
 * Shape, the elements through the root, or the saved text, and several save and reload to confirm
 * a round trip.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using JALLELIX.Tests.WinForms;
using JALLELIX.Windows.Forms;
using JALLELIX.Windows.Forms.Commands;
using JALLELIX.Windows.Forms.Xml.Schema.Editor;
using Xunit;

namespace JALLELIX.Tests.SchemaEditor
{
	/// <summary>
	/// Membership in the xUnit "WinForms" collection keeps these tests from running in parallel
	/// with the other tests of that collection.
	/// </summary>
	[Collection("WinForms")]
	public class SchemaEditorTests
	{
		/// <summary>
		/// Age and Note carry defaults, which the tree shows in their labels as "Age (18)" and
		/// "Note (Thanks)". Note's type 'text' is not an xs type, yet the tests expect it to load
		/// as a Text element rather than a Field.
		/// </summary>
		const string OrderSchema =
			"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>" +
			"<xs:element name='Order'><xs:complexType><xs:sequence>" +
			"<xs:element name='Customer'><xs:complexType><xs:sequence>" +
			"<xs:element name='Name' type='xs:string'/>" +
			"<xs:element name='Age' type='xs:decimal' default='18'/>" +
			"</xs:sequence></xs:complexType></xs:element>" +
			"<xs:element name='Total' type='xs:decimal'/>" +
			"<xs:element name='Note' type='text' default='Thanks'/>" +
			"</xs:sequence></xs:complexType></xs:element>" +
			"</xs:schema>";

		/// <summary>
		/// Loads a schema into an editor on a shown form, as a host does.
		/// </summary>
		static XmlSchemaEditor Load(Form form, string schemaText)
		{
			// The schema is read without a validation handler.
			XmlSchema schema = XmlSchema.Read(new StringReader(schemaText), null);
			XmlSchemaEditor editor = new XmlSchemaEditor();
			editor.Dock = DockStyle.Fill;
			form.Controls.Add(editor);
			form.Show();
			// The root is built on the editor's own TreeView; its root node and its schema are
			// then handed back to the editor in that order.
			Root root = Root.Create(editor.TreeView, schema);
			editor.SetRootNode(root.RootNode);
			editor.SetProperties(root.Schema);
			return editor;
		}

		/// <summary>
		/// The tree as text: each node's label, its children in brackets.
		/// </summary>
		static string Shape(TreeNodeCollection nodes)
		{
			// For OrderSchema this gives "Order[Customer[Name,Age (18)],Total,Note (Thanks)]".
			// Only nodes that have been created are visible, so tests call ExpandAll first when
			// they need the full shape.
			return string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Nodes.Count == 0 ? n.Text : n.Text + "[" + Shape(n.Nodes) + "]"));
		}

		static TreeNode Node(XmlSchemaEditor editor, string path)
		{
			TreeNodeCollection nodes = editor.TreeView.Nodes;
			TreeNode node = null;
			foreach (string name in path.Split('/'))
			{
				// A label is matched by its first word, so "Age (18)" matches "Age". Single throws
				// if the name is missing or appears twice on one level.
				node = nodes.Cast<TreeNode>().Single(n => n.Text.Split(' ')[0] == name);
				nodes = node.Nodes;
			}
			return node;
		}

		static string Save(XmlSchemaEditor editor)
		{
			StringWriter writer = new StringWriter();
			// UpdateProperties copies pending editor values into the schema before it is written,
			// so unsaved edits still reach the output.
			editor.UpdateProperties().Write(writer);
			return writer.ToString();
		}

		[Fact]
		public void LoadedSchemaShowsItsSectionsAndFieldsInTheTree()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					XmlSchemaEditor editor = Load(form, OrderSchema);
					Assert.Equal("Order[Customer[Name,Age (18)],Total,Note (Thanks)]", Shape(editor.TreeView.Nodes));
					Assert.IsType<Section>(editor.GetRoot().FindElement("/Order/Customer"));
					Assert.IsType<Field>(editor.GetRoot().FindElement("/Order/Customer/Age"));
					Assert.IsType<Text>(editor.GetRoot().FindElement("/Order/Note"));
					// A type code with no built-in simple type makes an untyped field.
					Assert.IsType<Field>(editor.GetRoot().CreateElement("Extra", XmlTypeCode.Node));
				}
			});
		}

		[Fact]
		public void NewSectionDialogAddsADetailSectionToTheSchema()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					XmlSchemaEditor editor = Load(form, OrderSchema);
					editor.TreeView.SelectedNode = Node(editor, "Order");
					// The handler is registered before the command runs, so it is in place when
					// the command shows the dialog.
					Ui.WhenShown<NewSectionDialog>(dialog =>
					{
						// The surrounding spaces must be trimmed: the asserted tree shows
						// "Shipping".
						dialog.SectionName = " Shipping ";
						Ui.Find<CheckBox>(dialog, "createAsDetailSection").Checked = true;
						dialog.AcceptButton.PerformClick();
					});
					Assert.True(CommandManager.ExecuteCommand(editor.TreeView, new ExecuteEventArgs(Section.NewSection, null)));
					editor.TreeView.ExpandAll();
					// A detail section comes with two children, Template and Data.
					Assert.Equal("Order[Customer[Name,Age (18)],Total,Note (Thanks),Shipping[Template,Data]]", Shape(editor.TreeView.Nodes));
					string saved = Save(editor);
					Assert.Contains("<xs:element name=\"Shipping\">", saved);
					Assert.Contains("<xs:element name=\"Data\">", saved);
				}
			});
		}

		[Fact]
		public void FieldAndTextEditsAreWrittenToTheSchema()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					XmlSchemaEditor editor = Load(form, OrderSchema);
					editor.TreeView.SelectedNode = Node(editor, "Order/Customer/Age");
					FieldEditor fieldEditor = Ui.Find<FieldEditor>(editor, "FieldEditor");
					Assert.Same(editor.TreeView.Selection, fieldEditor.Field);
					ComboBox type = Ui.Find<ComboBox>(fieldEditor, "type");
					// The type list holds EnumPair items; the one whose value is
					// XmlTypeCode.Integer is chosen, and the save must then give the type the name
					// xs:integer.
					type.SelectedItem = type.Items.Cast<EnumHelper.EnumPair>().Single(p => XmlTypeCode.Integer.Equals(p.Value));
					Ui.Find<TextBox>(fieldEditor, "defaultValue").Text = "21";

					// Moving the selection leaves the field edits pending in the schema until
					// UpdateProperties writes them.
					editor.TreeView.SelectedNode = Node(editor, "Order/Note");
					TextEditor textEditor = Ui.Find<TextEditor>(editor, "TextEditor");
					TextBox text = Ui.Find<TextBox>(textEditor, "textValue");
					Assert.Equal("Thanks", text.Text);
					text.Text = "See you";

					// The returned schema is the root's own schema object, not a copy, as the
					// following assertion checks.
					XmlSchema saved = editor.UpdateProperties();
					Root root = editor.GetRoot();
					Assert.Same(root.Schema, saved);
					XmlSchemaElement age = root.FindElement("/Order/Customer/Age").SchemaElement;
					Assert.Equal(new XmlQualifiedName("integer", XmlSchema.Namespace), age.SchemaTypeName);
					Assert.Equal("21", age.DefaultValue);
					Assert.Equal("See you", root.FindElement("/Order/Note").SchemaElement.DefaultValue);
				}
			});
		}

		[Fact]
		public void EmptySchemaOpensWithAnEmptyTree()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					XmlSchemaEditor editor = Load(form, "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'/>");
					Assert.Empty(editor.TreeView.Nodes);
				}
			});
		}

		[Fact]
		public void SelectedFieldWithAnEmptyDefaultSavesASchemaThatCompiles()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					// Total has no default, so saving with it selected must not write an empty
					// default that breaks compilation.
					XmlSchemaEditor editor = Load(form, "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Order'><xs:complexType><xs:sequence><xs:element name='Total' type='xs:decimal'/></xs:sequence></xs:complexType></xs:element></xs:schema>");
					editor.TreeView.SelectedNode = Node(editor, "Order/Total");
					XmlSchemaSet saved = new XmlSchemaSet();
					saved.Add(XmlSchema.Read(new StringReader(Save(editor)), null));
					// Compile throws if the saved schema is invalid, which fails the test.
					saved.Compile();
				}
			});
		}

		[Fact]
		public void DeleteRemovesTheSelectedFieldFromTreeAndSchema()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					XmlSchemaEditor editor = Load(form, OrderSchema);
					editor.TreeView.SelectedNode = Node(editor, "Order/Total");
					Assert.True(CommandManager.ExecuteCommand(editor.TreeView, new ExecuteEventArgs(CommandStore.Delete, null)));
					// After the delete, the selection moves to the parent of the removed node.
					Assert.Equal("Order", editor.TreeView.SelectedNode.Text);
					editor.TreeView.ExpandAll();
					Assert.Equal("Order[Customer[Name,Age (18)],Note (Thanks)]", Shape(editor.TreeView.Nodes));
					Assert.DoesNotContain("Total", Save(editor));
				}
			});
		}

		[Fact]
		public void SavedSchemaReloadsTheSame()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					XmlSchemaEditor editor = Load(form, OrderSchema);
					editor.TreeView.SelectedNode = Node(editor, "Order/Customer");
					Ui.WhenShown<NewSectionDialog>(dialog =>
					{
						dialog.SectionName = "Address";
						dialog.AcceptButton.PerformClick();
					});
					// No dialog answer is given for the detail option, so Address is added as an
					// ordinary section.
					CommandManager.ExecuteCommand(editor.TreeView, new ExecuteEventArgs(Section.NewSection, null));
					editor.TreeView.ExpandAll();
					string shape = Shape(editor.TreeView.Nodes);
					string saved = Save(editor);

					using (Form second = new FormBase())
					{
						XmlSchemaEditor reloaded = Load(second, saved);
						reloaded.TreeView.ExpandAll();
						Assert.Equal(shape, Shape(reloaded.TreeView.Nodes));
						// Both the tree shape and the saved text must match exactly, so any change
						// that loading makes would fail here.
						Assert.Equal(saved, Save(reloaded));
					}
				}
			});
		}
		[Fact]
		public void RenamedNodeRenamesItsElement()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					XmlSchemaEditor editor = Load(form, OrderSchema);
					editor.TreeView.SelectedNode = Node(editor, "Order/Customer");
					form.ActiveControl = editor.TreeView;
					// This overload takes the arguments first and the target second; the argument
					// carries the new name.
					Assert.True(CommandManager.ExecuteCommand(new ExecuteEventArgs(CommandStore.RenameComplete, "Client"), editor.TreeView));
					Assert.IsType<Section>(editor.GetRoot().FindElement("/Order/Client"));
					Assert.Contains("<xs:element name=\"Client\">", Save(editor));
				}
			});
		}

		[Fact]
		public void EncryptedSectionKeepsItsAttributeThroughSaveAndReload()
		{
			Ui.Run(() =>
			{
				using (Form form = new FormBase())
				{
					XmlSchemaEditor editor = Load(form, OrderSchema);
					editor.TreeView.SelectedNode = Node(editor, "Order/Customer");
					// Checking the box on the selected section's editor is enough; no command is
					// needed before the save.
					Ui.Find<CheckBox>(Ui.Find<SectionEditor>(editor, "SectionEditor"), "encrypted").Checked = true;
					string saved = Save(editor);

					using (Form second = new FormBase())
					{
						XmlSchemaEditor reloaded = Load(second, saved);
						reloaded.TreeView.ExpandAll();
						reloaded.TreeView.SelectedNode = Node(reloaded, "Order/Customer");
						SectionEditor sectionEditor = Ui.Find<SectionEditor>(reloaded, "SectionEditor");
						Assert.True(Ui.Find<CheckBox>(sectionEditor, "encrypted").Checked);
						ListView attributes = Ui.Find<AttributeListView>(sectionEditor, "attributeListView1");
						// The first attribute row must read name, type and value as "Encrypted",
						// "string" and "true".
						Assert.Equal("Encrypted|string|true", string.Join("|", attributes.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text)));
					}
				}
			});
		}
	}
}
