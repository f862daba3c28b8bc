/*
 * Represents a .resx project file whose text comes from the solution's DocumentManager document
 * for the file rather than from opening its path. ReadResourceData feeds that text to
 * ResxFileReader.Load, which fills the string, reverse and full key maps.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Editor.Impl;
using JetBrains.Util.DataStructures;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Resources.Microsoft
{
  public class ResXFile : ResourceFile
  {
    public ResXFile(IProjectFile projectFile)
      : base(projectFile)
    {
    }

    public override IProjectFile GetGeneratedCodeFile()
    {
      return  PsiUtil.FindGeneratedCodeFile(ProjectFile);
    }

    /// <summary>
    /// If parsing fails, ResxFileReader throws InvalidOperationException after clearing the string
    /// and key maps.
    /// </summary>
    protected override void ReadResourceData(Dictionary<string, string> stringsByKey, OneToListMap<string, string> keysByString, Dictionary<string, string> allKeys)
    {
      string text = GetText();
      using (TextReader reader = new StringReader(text))
      {
        ResxFileReader.Load(reader, stringsByKey, keysByString, allKeys);
      }
    }

    public override string GetText()
    {
      var solution = ProjectFile.GetSolution();

      var documentManager = DocumentManager.GetInstance(solution);
      // The cast to DocumentBase gives access to the Encoding property; the encoding named in the
      // XML declaration is read from the document's current text.
      var document = (DocumentBase) documentManager.GetDocument(ProjectFile);

      var encoding = ResxFileReader.GetEncodingFromXml(document.GetText());
      if (Equals(document.Encoding, encoding))
        document.Encoding = encoding;

      return document.GetText();
    }
  }
}
