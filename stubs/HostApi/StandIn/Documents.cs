// Stand-in for the host: documents of project files (loaded from and saved to the files) and the PSI of a solution
// (XML files parsed by the stand-in's XML parser, C# and VB files by the parsers the host registers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.DocumentModel.Impl;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Xml.Parsing;

namespace StandIn
{
  public class StandInDocumentManager : DocumentManager
  {
    private readonly Dictionary<IProjectFile, DocumentBase> documents = new Dictionary<IProjectFile, DocumentBase>();
    private readonly Dictionary<DocumentBase, string> saved = new Dictionary<DocumentBase, string>();

    public override IDocument GetDocument(IProjectFile projectFile)
    {
      DocumentBase document;
      if (!documents.TryGetValue(projectFile, out document))
      {
        string path = projectFile.Location.FullPath;
        string text = string.Empty;
        Encoding encoding = new UTF8Encoding(true);
        if (File.Exists(path))
          using (var reader = new StreamReader(path, new UTF8Encoding(false), true))
          {
            text = reader.ReadToEnd();
            encoding = reader.CurrentEncoding;
          }
        document = new DocumentBase(text) { Encoding = encoding, Moniker = path };
        documents[projectFile] = document;
        saved[document] = text;
      }
      return document;
    }

    public override IProjectFile GetProjectFile(IDocument document)
    {
      return documents.Where(pair => pair.Value == document).Select(pair => pair.Key).FirstOrDefault();
    }

    public override void SaveDocument(IDocument document)
    {
      var documentBase = (DocumentBase) document;
      File.WriteAllText(documentBase.Moniker, document.GetText(), documentBase.Encoding);
      saved[documentBase] = document.GetText();
    }

    /// <summary>Reads the file again into its document (after a tool rewrote it), as the IDE does for a file changed on disk.</summary>
    public void Reload(IProjectFile projectFile)
    {
      DocumentBase document;
      if (!documents.TryGetValue(projectFile, out document)) return;
      string text = File.ReadAllText(projectFile.Location.FullPath);
      document.ReplaceText(new JetBrains.Util.TextRange(0, document.GetTextLength()), text);
      saved[document] = text;
    }

    /// <summary>Saves every changed document and returns their files.</summary>
    public IList<IProjectFile> SaveAll()
    {
      var changed = documents.Where(pair => saved[pair.Value] != pair.Value.GetText()).Select(pair => pair.Key).ToList();
      foreach (IProjectFile file in changed) SaveDocument(documents[file]);
      return changed;
    }
  }

  public class StandInPsiManager : PsiManager
  {
    /// <summary>Parsers of code files by language: they build the file's tree from its document.</summary>
    public static readonly Dictionary<PsiLanguageType, Func<IProjectFile, IDocument, FileElement>> Parsers =
      new Dictionary<PsiLanguageType, Func<IProjectFile, IDocument, FileElement>>();

    private readonly Dictionary<IProjectFile, FileElement> files = new Dictionary<IProjectFile, FileElement>();

    public static System.Func<ISolution, IDeclarationsCache> DeclarationsCacheFactory;

    public StandInPsiManager(ISolution solution) : base(solution) { }

    public override IDeclarationsCache GetDeclarationsCache(DeclarationsCacheScope scope, bool caseSensitive) { return DeclarationsCacheFactory(Solution); }

    public override PredefinedType PredefinedType { get { IProject project = Solution.GetAllProjects().FirstOrDefault(); return PredefinedType.GetInstance(project as IPsiModule); } }

    public override IFile GetPsiFile(IProjectFile projectFile)
    {
      if (projectFile == null || !ShouldBuildPsi(projectFile)) return null;
      FileElement file;
      if (files.TryGetValue(projectFile, out file) && file.IsCurrent) return file;
      IDocument document = DocumentManager.GetInstance(Solution).GetDocument(projectFile);
      PsiLanguageType language = projectFile.LanguageType.PsiLanguage;
      Func<IProjectFile, IDocument, FileElement> parser;
      if (language == PsiLanguageType.XML) file = XmlParser.Build(new XmlElementFactory(PsiLanguageType.XML), document, projectFile);
      else if (Parsers.TryGetValue(language, out parser)) file = parser(projectFile, document);
      else return null;
      files[projectFile] = file;
      return file;
    }

    public override IFile GetPsiFile(IDocument document)
    {
      return GetPsiFile(DocumentManager.GetInstance(Solution).GetProjectFile(document));
    }
  }

  /// <summary>Opens a solution in the stand-in: its model, documents and PSI.</summary>
  public static class Host
  {
    static Host()
    {
      StandInPsiManager.Parsers[PsiLanguageType.CSHARP] = Roslyn.CsConverter.Parse;
      StandInPsiManager.Parsers[PsiLanguageType.VBASIC] = Roslyn.VbConverter.Parse;
      JetBrains.ReSharper.Psi.CSharp.CSharpElementFactory.Factory = owner => new Roslyn.CsElementFactory();
      JetBrains.ReSharper.Psi.VB.VBElementFactory.Factory = module => new Roslyn.VbElementFactory();
      JetBrains.ReSharper.Daemon.ContextActionDataProviders.Factory = (s, textControl) => new DataProvider(s, textControl);
      Roslyn.Semantics.Register();
      WorkflowRunner.Register();
      LanguageSpecific.Instance.Register("CSHARP", typeof (JetBrains.ReSharper.Refactorings.IntroduceVariable.IIntroduceVariable), new IntroduceVariableCheck());
    }

    public static Solution OpenSolution(string path)
    {
      Solution solution = SolutionReader.Load(path);
      DocumentManager.Factory = s => new StandInDocumentManager();
      PsiManager.Factory = s => new StandInPsiManager(s);
      ProjectModelSynchronizer.HierarchyFactory = item => item is ProjectFile ? new VsHierarchy((ProjectFile) item) : null;
      SolutionManager.Instance.CurrentSolution = solution;
      return solution;
    }

    public static StandInDocumentManager Documents(ISolution solution) { return (StandInDocumentManager) DocumentManager.GetInstance(solution); }
  }
}
