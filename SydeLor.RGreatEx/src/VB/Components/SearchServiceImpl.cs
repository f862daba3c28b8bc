/*
 * VB implementation that decides whether a tree node lies inside one of the named #Region blocks.
 * For each name, FindStartRegion walks backwards through previous siblings and parents to the
 * nearest matching region start. The node's text range is then compared with the span between that
 * directive and its end directive, and a miss resumes the search just before the directive. When
 * useRegions is false the answer is always false.
 */
using System;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB.Tree;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.VB.Components
{
	[LanguageSpecificImplementation("VBASIC", typeof(SearchService))]
	class SearchServiceImpl : SearchService
	{
		public override bool IsNodeInRegions(ITreeNode node, bool useRegions, string[] regions)
		{
			if (useRegions)
			{
				foreach (string region in regions)
				{
					ITreeNode currentNode = node;
					while (currentNode != null)
					{
						IRegionPreprocessorDirectiveNode startRegion = FindStartRegion(region, currentNode);
						currentNode = startRegion;
						if (startRegion != null)
						{
							int startRegionOffset = currentNode.GetTreeStartOffset();
							JetBrains.Util.TextRange textRange = node.GetTreeTextRange();
							if (startRegion.EndRegion != null)
							{
								int endRegionOffset = startRegion.EndRegion.GetTreeStartOffset();
								// E.g. a region starting at offset 100 with its end at 500
								// contains a node spanning 120–180, but not one spanning 450–520.
								if (startRegionOffset <= textRange.StartOffset && textRange.EndOffset <= endRegionOffset)
									return true;
							}

							// Searching on before this directive lets an outer region with the
							// same name still match.
							if (startRegion.PrevSibling != null)
								currentNode = startRegion.PrevSibling;
							else
								currentNode = startRegion.Parent;
						}
					}
				}
			}

			return false;
		}

		public static IRegionPreprocessorDirectiveNode FindStartRegion(string region, ITreeNode treeNode)
		{
			ITreeNode currentNode = treeNode;
			while (currentNode != null)
			{
				if (currentNode is IRegionPreprocessorDirectiveNode)
				{
					IRegionPreprocessorDirectiveNode directiveNode = (IRegionPreprocessorDirectiveNode)currentNode;
					// Strips one character from each end of the region name text (the quotes in
					// #Region "Name") before the case-insensitive comparison with the trimmed
					// name.
					string name = StringLiteralConverter.UnescapeVerbatimLiteral(directiveNode.RegionName.GetText(), 1, 1);
					if (StringUtil.EqualsIgnoreCase(region.Trim(), name))
						return directiveNode;
				}

				if (currentNode.PrevSibling != null)
					currentNode = currentNode.PrevSibling;
				else
					currentNode = currentNode.Parent;
			}
			return null;
		}
	}
}
