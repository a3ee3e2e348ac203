using System;
using JALLELIX.PropertyBag;
using JALLELIX.Xml;
using JALLELIX.Xml.Scripting;
using System.ComponentModel;

namespace JALLELIX.Windows.Forms.Designer.XmlScript
{
	class XmlCodeEditor : CodeEditor, IPropertyContainer<Project>
	{
		Project project;
		bool isDirty;

		public XmlCodeEditor()
		{ }

		private void UpdateContent()
		{
			// Tabs are replaced in the formatted text, which the highlight search relies on, since
			// it skips only spaces and line breaks in the target.
			string text = XmlHelper.Serialize(project, XmlSerializationOptions.Formatted | XmlSerializationOptions.ReplaceTab);
			this.Text = text;
		}

		public void SetProperties(Project view)
		{
			project = view;
			UpdateContent();
			isDirty = false;
		}

		public Project UpdateProperties()
		{
			// Parses the text into the existing project object rather than creating a new one.
			XmlHelper.Deserialize(this.Text, project);
			isDirty = false;
			return project;
		}

		public void ValidateProperties(CancelEventArgs e)
		{
			if (project == null)
				return;

			try
			{
				// Parses into a clone so a failed check never alters the project; only
				// XmlException is caught and moves the caret to the error line.
				Project clone = project.Clone();
				XmlHelper.Deserialize(this.Text, clone);
			}
			catch (System.Xml.XmlException ex)
			{
				ExceptionHandler.Handle(this, ex);
				GotoLine(ex.LineNumber, ex.LinePosition);
				e.Cancel = true;
			}
		}

		public void SetEditing(bool enabled)
		{
			this.Enabled = enabled;
		}

		public bool IsDirty
		{
			get { return isDirty; }
		}

		public event EventHandler<EventArgs> Change;

		protected void OnChange()
		{
			isDirty = true;

			if (Change != null)
				Change(this, EventArgs.Empty);
		}

		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			// Every key press marks the editor dirty, even one that leaves the text the same.
			OnChange();
		}

		public void ClearHilight()
		{
			this.SelectionStart = 0;
			this.SelectionLength = this.Text.Length;
			SelectionBackColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// This function highlights task within code editor
		/// if task is not found nothing is highlighted
		/// and the selection returns back to position where editor was before;
		/// a found task is styled and scrolled into view
		/// </summary>
		/// <param name="xpath">this + '/' + task + '/' + scope</param>
		public void HilightTask(string xpath)
		{
			// The current selection is saved so it can be restored when the task is not found.
			int selPos = this.SelectionStart;
			int selLength = this.SelectionLength;

			// The whole text is reset to a white background before a new highlight.
			ClearHilight();

			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.PreserveWhitespace = true;
			document.LoadXml(this.Text);

			System.Xml.XmlNode taskNode = document.DocumentElement.SelectSingleNode(xpath);
			if (taskNode != null)  //we found task
			{
				string find = XmlHelper.FormatXml(taskNode);
				// The search begins at an ancestor's position because identical XML can occur more
				// than once; a missing ancestor falls back to the start.
				int parentPostion = GetParentNodePosition(taskNode, this.Text);
				if (parentPostion < 0)
					parentPostion = 0;
				int outLen = 0;
				int firstIndex = GetFirstIndex(find, this.Text, parentPostion, out outLen);

				if (firstIndex >= 0)
				{
					this.SelectionStart = firstIndex;
					this.SelectionLength = outLen;
					SelectionBackColor = System.Drawing.Color.Red;
					this.ScrollToCaret();
					return;
				}
			}
			else
			{
				this.SelectionStart = selPos;
				this.SelectionLength = selLength;
			}
		}

		/// <summary>
		/// This function searches for an ancestor node of the given node in the text
		/// Sometimes exactly the same XML text exists in document
		/// this function helps user to find its way
		/// It goes up at most three levels, stopping below the document element,
		/// then it searches for that node's text and returns its position
		/// </summary>
		/// <param name="text">text to look in</param>
		private int GetParentNodePosition(System.Xml.XmlNode node, string text)
		{
			int i = 0;
			// Climbs at most three levels and never reaches the document element itself.
			while (node.ParentNode != node.OwnerDocument.DocumentElement && i < 3)  //limit for tolerance
			{
				node = node.ParentNode;
				i++;
			}
			int len = 0;
			return GetFirstIndex(node.OuterXml, text, 0, out len);
		}

		/// <summary>
		/// This function looks for single match in where string
		/// This function does not take into account white spaces so even if items differ in 
		/// white spaces it can be found (XML formated text is different from original in code)
		/// </summary>
		/// <param name="find">find string</param>
		/// <param name="where">search in this string</param>
		/// <param name="startIndex">start search where match was found in parrent node</param>
		/// <param name="length">if found length of the match</param>
		private int GetFirstIndex(string find, string where, int startIndex, out int length)
		{
			int j;
			int restart = startIndex;	//the index in 'where' where check was last restarted

			j = 0;
			length = 0;

			// Remove all whitespace from the string to find as we won't find them in the format that we have computed.
			find = find.Replace(" ", "").Replace("\n", "").Replace("\r", "");

			do
			{
				// A match never starts on whitespace, so a returned index always points at a
				// non-whitespace character.
				if (!Char.IsWhiteSpace(where[restart]))  //no need to start here if current char is whitespace
				{
					j = 0;
					int i = restart;
					length = 0;
					do
					{
						if (where[i] != find[j])
						{
							j = -1;
							break;
						}
						else
						{
							// After each matched character the whitespace in 'where' is skipped
							// and counted in length, so the returned length spans the text as
							// formatted.
							do
							{
								i++;
								length++;
							} while (i < where.Length && Char.IsWhiteSpace(where[i]));  //ignore white spaces
						}
						j++;
					} while (j < find.Length);

					if (j == find.Length)
					{
						// We've found it.  But now we're just returning the length of the
						// start of a block of characters as formatted.
						string foundString = where.Substring(restart, length);
						// Trailing whitespace is trimmed from length; the character at index 0 is
						// never examined.
						for (int k = foundString.Length - 1; k > 0; k--)
						{
							if (Char.IsWhiteSpace(foundString[k]) == false)
							{
								break;
							}

							length--;
						}

						return restart;
					}
				}
				restart++;

			} while (restart < where.Length);

			return -1;
		}

	}
}
