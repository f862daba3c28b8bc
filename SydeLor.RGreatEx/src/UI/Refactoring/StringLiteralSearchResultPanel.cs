/*
 * Shows the string literals found by a search as a tree with check boxes and turns the user's
 * ticks into the list of literals to change. Each occurrence in the tree is looked up in the
 * request's refactoringChanges map. The map entry's Included flag is updated from the check box
 * state, and only included entries whose expressions are still valid are returned.
 */
using System;
using System.Collections.Generic;
using JetBrains.ReSharper.CodeView.Occurences;
using JetBrains.ReSharper.CodeView.Occurences.Util;
using JetBrains.ReSharper.TreeModelBrowser;
using JetBrains.Shell;
using JetBrains.UI.TreeView;
using JetBrains.Util.DataStructures.TreeModel;
using SydeLor.RGreatEx.Services.Visitors;

namespace SydeLor.RGreatEx.UI.Refactoring
{
	public class StringLiteralSearchResultPanel : OccurencePanel
	{
		public new StringLiteralSerachDescriptor Descriptor
		{
			get { return (StringLiteralSerachDescriptor) base.Descriptor; }
		}


		public StringLiteralSearchResultPanel(TreeModelBrowserDescriptor descriptor) : base(descriptor)
		{
		}

		protected override TreeModelPresentableView CreateTreeModelView(TreeModel model)
		{
			TreeModelPresentableView view = new TreeModelViewChecked(model);
			// Updates to the tree hold the shell read lock from UpdateStarted to UpdateFinished,
			// so nodes are rendered while the code model is locked for reading.
			view.UpdateStarted += delegate { Shell.Instance.AcquireReadLock(); };
			view.UpdateFinished += delegate { Shell.Instance.ReleaseReadLock(); };
			return view;
		}

		public TreeModelViewChecked View
		{
			get { return (TreeModelViewChecked) TreeModelView; }
		}


		public void CheckAll()
		{
			// The predicate accepts every node, so every view node with a model node gets ticked.
			foreach (TreeModelViewNode viewNode in View.IterateForward(e => true))
			{
				var modelNode = View.ViewToModel(viewNode);
				if(modelNode != null)
					View.SetNodeState(modelNode, System.Windows.Forms.CheckState.Checked);
			}
		}

		public List<StringLiteralDescriptor> GetSelectedStringLiterals()
		{
			var result = new List<StringLiteralDescriptor>(Descriptor.Request.refactoringChanges.Count);
			// View is null when TreeModelView is null, as the cast passes null through; the stored
			// Included flags are then used as they stand.
			if (View != null)
			{
				foreach (var node in View.IterateForward(e => true))
				{
					TreeModelNode modelNode = View.ViewToModel(node);
					if (modelNode == null)
						continue;
					var occurence = modelNode.DataValue as TextualOccurence;
					if (occurence != null && occurence.IsValid && Descriptor.Request.refactoringChanges.ContainsKey(occurence))
					{
						var data = Descriptor.Request.refactoringChanges[occurence];
						// Writes the tick back into the shared entry, so a later call without a
						// view sees the same choice.
						data.Included = View.GetNodeState(node) == System.Windows.Forms.CheckState.Checked;
						if (data.Included && data.Expression != null && data.Expression.IsValid())
							result.Add(data);
					}
				}
			}
			else
			{
				foreach (var data in Descriptor.Request.refactoringChanges.Values)
				{
					if(data.Included && data.Expression != null && data.Expression.IsValid())
						result.Add(data);
				}
			}
			return result;
		}
	}
}
