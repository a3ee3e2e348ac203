/*
 * Tree node for a script element with three named children: SuccessAction and FailureAction as
 * text fields and Exception as a property. The constructor builds the child collection with this
 * node as its type resolver. ResolveType turns children with those three names into typed nodes,
 * stores each in the matching field and returns null for any other name. After the collection is
 * built, each of the three fields that is still unset gets a default child created and appended.
 * The node offers only a delete command and has no editor panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;
using System.Xml.Schema;
using JALLELIX.Windows.Forms.Xml.Schema.Editor;
using JALLELIX.Windows.Forms.Commands;

namespace JALLELIX.Windows.Forms.Xml.Schema.Editor
{
	internal class XmlScript : Element, ITypeResolver
	{
		#region Constructor

		public XmlScript(ElementTree treeView, System.Xml.Schema.XmlSchemaElement element)
			: base(treeView, element)
		{
			System.Xml.Schema.XmlSchemaObjectCollection childElements = GetChildElements();

			// Passing this node as the resolver lets existing SuccessAction, FailureAction and
			// Exception children be typed through ResolveType.
			this.elements = new ElementCollection(treeView, childElements, this);
			// These fields are set only in ResolveType, the getters and here. A null therefore
			// means no matching child has been resolved yet, and the new default is appended so
			// the script holds each of the three.
			if (successAction == null)
			{
				this.successAction = Text.Create(treeView, SuccessActionName);
				elements.Add(successAction);
			}
			if (failureAction == null)
			{
				this.failureAction = Text.Create(treeView, FailureActionName);
				elements.Add(failureAction);
			}
			if (exception == null)
			{
				this.exception = Property.Create(treeView, ExceptionName, "xs:string");
				elements.Add(exception);
			}
		}

		#endregion

		#region Protected Override Methods

		protected override void InitializeCommands()
		{
			base.InitializeCommands ();

			CommandBinding delete = new CommandBinding(CommandStore.Delete);
			// Delete is enabled only while the selected node has a parent.
			delete.QueryState += delegate(QueryStateEventArgs e) { e.CanExecute = TreeView.SelectedNode.Parent != null; };
			delete.Execute += delegate(ExecuteEventArgs e) { TreeView.Delete(this); e.Handled=true; };
			CommandBindings.Add(delete);
		}

		#endregion

		#region ITypeResolver Members

		Element ITypeResolver.ResolveType(ElementTree treeView, XmlSchemaElement element)
		{
			if (element.Name == SuccessActionName)
			{
				this.successAction = new Text(this.TreeView, element);
				return this.successAction;
			}
			if (element.Name == FailureActionName)
			{
				this.failureAction = new Text(this.TreeView, element);
				return this.failureAction;
			}
			if (element.Name == ExceptionName)
			{
				this.exception = new Property(this.TreeView, element);
				return this.exception;
			}
			// Any other child name is not typed here and gets null.
			return null;
		}

		#endregion

		#region Protected Member Variables

		protected ElementCollection Elements
		{
			get { return this.elements; }
		}

		#endregion

		#region Public Methods

		public Text SuccessAction
		{
			get
			{
				// Creates a default when the field is unset; the new node is stored in the field
				// but not added to the child collection.
				if (this.successAction == null)
				{
					this.successAction = Text.Create(this.TreeView, SuccessActionName);
				}
				return this.successAction;
			}
		}

		public Text FailureAction
		{
			get
			{
				if (this.failureAction == null)
				{
					this.failureAction = Text.Create(this.TreeView, FailureActionName);
				}
				return this.failureAction;
			}
		}

		public Property Exception
		{
			get
			{
				if (this.exception == null)
				{
					this.exception = Property.Create(this.TreeView, ExceptionName, "xs:text");
				}
				return this.exception;
			}
		}

		#endregion

		#region Public Override Methods / Properties

		public override string IconName
		{
			get { return "Icon_Initiate"; }
		}

		public override Type TypeEditor
		{
			// Null here means the script node has no editor panel of its own.
			get { return null; }
		}

		public override IList<Element> GetChilds()
		{
			return elements;
		}

		#endregion

		#region Private Member Variables

		public const string XmlScriptName = "XmlScript";
		/// <summary>
		/// ResolveType matches child elements by these names, and the constructor uses them to name
		/// the default children it creates.
		/// </summary>
		public const string SuccessActionName = "SuccessAction";
		public const string FailureActionName = "FailureAction";
		public const string ExceptionName = "Exception";

		private ElementCollection elements;
		private Text successAction;
		private Text failureAction;
		private Property exception;

		#endregion
	}
}
