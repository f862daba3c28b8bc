/*
 * Decides whether a tree node lies inside a #region whose name is in a given list. It walks
 * backwards from the node through previous siblings and then parents to find matching region
 * starts. For each start found, it tests whether the node's text range falls between that start
 * and its end region. Turning regions off, or passing an empty list, always gives false.
 */
using System;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.CSharp.Components
{
  [LanguageSpecificImplementation("CSHARP", typeof(SearchService))]
  internal class SearchServiceImpl : SearchService
  {
    public override bool IsNodeInRegions(ITreeNode node, bool useRegions, string[] regions)
    {
      if (useRegions)
      {
        foreach (var region in regions)
        {
          ITreeNode curNode = node;
          while (curNode != null)
          {
            // On the first pass the search begins at the node itself. Later passes begin just
            // before the last start that failed to contain the node.
            var startNode = FindStartRegion(region, curNode);
            curNode = startNode;
            if (startNode != null)
            {
              var startOffset = ((IElement)startNode).GetTreeStartOffset();
              var textRange = ((IElement)node).GetTreeTextRange();
              if (startNode.EndRegion != null)
              {
                var endOffset = ((IElement)startNode.EndRegion).GetTreeStartOffset();
                // The node counts as inside only if its whole range falls between the start
                // directive's offset and the end directive's start offset.
                if (startOffset <= textRange.StartOffset && textRange.EndOffset <= endOffset)
                  return true;
              }
              // Stepping before the failed start lets earlier or outer regions with the same name
              // be tried. Without this step, FindStartRegion would return the same node every time
              // and the loop would never end.
              if (startNode.PrevSibling != null)
                curNode = startNode.PrevSibling;
              else
                curNode = startNode.Parent;
            }
          }
        }
      }
      return false;
    }

    public static IStartRegionNode FindStartRegion(string region, ITreeNode treeNode)
    {
      ITreeNode node = treeNode;
      while (node != null)
      {
        if (node is IStartRegionNode)
        {
          var startRegionNode = ((IStartRegionNode)node);
          // The wanted name is trimmed and compared without regard to case, so " Public " matches
          // a region named public.
          if (StringUtil.EqualsIgnoreCase(region.Trim(), startRegionNode.Name))
            return startRegionNode;
        }

        if (node.PrevSibling != null)
          node = node.PrevSibling;
        else
          node = node.Parent;
      }
      return null;
    }
  }
}
