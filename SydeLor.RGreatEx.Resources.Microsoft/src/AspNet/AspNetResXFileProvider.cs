/*
 * Supplies resource handling for web projects. The factory gives a project that contains ASP
 * files, or reports itself as a web project, an AspNetResXFileProvider, and gives any other
 * project the null provider. The provider adds lazily created local and global code providers
 * after the base ones, and routes each resource file to local, then global, then the base
 * provider. It extends base support to resx files with build action None or Content that one of
 * those two providers accepts. For files the global provider accepts, new strings are appended as
 * data elements to the parsed resx XML, and the re-serialized text replaces the whole editor
 * document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.Shell;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Visitors;

namespace SydeLor.RGreatEx.Resources.Microsoft.AspNet
{
	public class AspNetResXFileProviderFactory : ResourceProviderFactory
	{
		public override ResourceProvider Create(IProject project)
		{
			// CheckProjectIsWeb catches any exception and returns false, so a failing check yields
			// the null provider instead of throwing.
			if (AspNetResXFileProvider.CheckProjectIsWeb(project))
				return new AspNetResXFileProvider(project);
			return ResourceProvider.Null;
		}
	}

	public class AspNetResXFileProvider : ResXFileProvider
	{
		/// <summary>
		/// Created on the first read of its property and then reused; it holds a reference back to
		/// this provider.
		/// </summary>
		private LocalResourceCodeProvider localResourceCodeProvider;
		private GlobalResourceCodeProvider globalResourceCodeProvider;

		public AspNetResXFileProvider(IProject project) : base(project)
		{ }

		public LocalResourceCodeProvider LocalResourceCodeProvider
		{
			get
			{
				if (localResourceCodeProvider == null)
					localResourceCodeProvider = new LocalResourceCodeProvider(this);
				return localResourceCodeProvider;
			}
		}

		public GlobalResourceCodeProvider GlobalResourceCodeProvider
		{
			get
			{
				if (globalResourceCodeProvider == null)
					globalResourceCodeProvider = new GlobalResourceCodeProvider(this);
				return globalResourceCodeProvider;
			}
		}

		public override IList<ResourceCodeProvider> CodeProviders
		{
			get
			{
				// A new list is built on every call, holding the base providers followed by the
				// local provider and then the global provider.
				return new List<ResourceCodeProvider>(base.CodeProviders){LocalResourceCodeProvider, GlobalResourceCodeProvider};
			}
		}

		public override ResourceCodeProvider GetCodeProvider(ResourceFile resourceFile)
		{
			Assertion.IsNotNull(resourceFile, "resourceFile");

			// Local is tested before global, so a file both providers accept is handled by the
			// local one.
			if (LocalResourceCodeProvider.IsSupported(resourceFile.ProjectFile))
				return LocalResourceCodeProvider;
			if (GlobalResourceCodeProvider.IsSupported(resourceFile.ProjectFile))
				return GlobalResourceCodeProvider;
			return base.GetCodeProvider(resourceFile);
		}

		public override bool IsSupported(IProjectFile file)
		{
			Assertion.IsNotNull(file, "file");

			if (base.IsSupported(file))	return true;

			if(ResxFileUtil.IsSupported(file))
			{
				BuildAction by = BuildActionProperty.GetByProjectItem(file);
				// A resx file with any other build action, such as Embedded Resource, falls
				// through to false unless the base check accepted it.
				if (by == BuildAction.NONE || by == BuildAction.CONTENT)
					return LocalResourceCodeProvider.IsSupported(file) || GlobalResourceCodeProvider.IsSupported(file);
			}
			return false;
		}

		public static bool CheckProjectIsWeb(IProject project)
		{
			try
			{
				if (project != null)
				{
					// Visits the whole project collecting files of ASP language type; one such
					// file is enough to treat the project as web.
					var searcher = new ProjectFilesSearcher(file => file.LanguageType == ProjectFileType.ASP);
					project.Accept(searcher);
					return searcher.Files.Count > 0 || project.IsWebProject;
				}
			}
			catch (Exception e)
			{
				Logger.LogExceptionSilently(e);
			}
			return false;
		}

		/// <summary>
		/// Only files the global provider accepts take the XmlDocument path below; all others go to
		/// the base implementation.
		/// </summary>
		public override void AddStringsToResxFile(ResourceFile resourceFile, Dictionary<string, string> values)
		{
			Assertion.IsNotNull(resourceFile, "resourceFile");
			Assertion.IsNotNull(values, "values");

			if(GlobalResourceCodeProvider.IsSupported(resourceFile.ProjectFile))
			{
				try
				{
					AddStringsToResx(resourceFile, values);
				}
				finally
				{
					// Reset sits in finally, so it runs whether or not writing the strings throws.
					resourceFile.Reset();
				}
			}
			else
				base.AddStringsToResxFile(resourceFile, values);
		}

		private static void AddStringsToResx(ResourceFile resourceFile, IEnumerable<KeyValuePair<string, string>> keyValueMap)
		{
			Assertion.IsNotNull(resourceFile, "resourceFile");

			var xmlDocument = new XmlDocument();
			// The read lock covers only reading the text and editing the DOM; it is released
			// before ReplaceText, which takes a write lock.
			using(ReadLockCookie.Create())
			{
				using (var reader = new StringReader(resourceFile.GetText()))
				{
					xmlDocument.Load(reader);
				}

				// SelectSingleNode("root") finds a top-level element named root; if there is none,
				// nothing is appended, but the unchanged document is still written back.
				XmlNode rootNode = xmlDocument.SelectSingleNode("root");
				if (rootNode != null)
				{
					// Each pair appends a new data element; existing entries with the same name
					// are not searched or replaced.
					foreach (var keyValuePair in keyValueMap)
					{
						XmlElement dataNode = xmlDocument.CreateElement("data");					
						XmlAttribute nameAttribute = xmlDocument.CreateAttribute("name");
						nameAttribute.InnerText = keyValuePair.Key;
						dataNode.Attributes.Append(nameAttribute);

						// Only non-empty values get the space-preserving attribute; an empty value
						// still produces an empty value element.
						if (!String.IsNullOrEmpty(keyValuePair.Value))
						{
							// GetNamespaceOfPrefix("xml") supplies the reserved XML namespace, so
							// the attribute serializes as xml:space.
							XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("xml:space", xmlDocument.GetNamespaceOfPrefix("xml"));
							xmlAttribute.InnerText = ResXFileProvider.PreserveXmlAttribute;
							dataNode.Attributes.Append(xmlAttribute);
						}

						XmlElement valueNode = xmlDocument.CreateElement("value");
						valueNode.InnerText = keyValuePair.Value;
						dataNode.AppendChild(valueNode);

						rootNode.AppendChild(dataNode);
					}
				}
			}

			using (StringWriter stringWriter = new StringWriter())
			{
				using (var xmlWriter = new ResxWriter(stringWriter))
				{
					xmlWriter.Formatting = System.Xml.Formatting.Indented;
					xmlDocument.WriteTo(xmlWriter);
				}
				// The whole resx text is regenerated and written, not patched.
				ReplaceText(resourceFile, stringWriter.ToString());
			}
		}

		private static void ReplaceText(ResourceFile resourceFile, string text)
		{
			Assertion.IsNotNull(resourceFile, "resourceFile");

			ISolution solution = resourceFile.ProjectFile.GetSolution();
			DocumentManager documentManager = DocumentManager.GetInstance(solution);
			IDocument document = documentManager.GetDocument(resourceFile.ProjectFile);
			using (ModificationCookie documentCookie = documentManager.EnsureWritable(new []{document}))
			{
				// If the user cancels making the file writable, the new text is discarded without
				// any error.
				if (documentCookie.EnsureWritableResult != EnsureWritableResult.CANCELED)
				{
					ReplaceDocumentText(document, text, solution);
				}
			}
		}

		private static void ReplaceDocumentText(IDocument document, string text, ISolution solution)
		{
			Assertion.IsNotNull(document, "document");

			try
			{
				using (var cookie = WriteLockCookie.Create())
				{
					// Checked inside the write lock; when write access is not allowed, the
					// document is left unchanged.
					if (JetBrains.Shell.Shell.Instance.IsWriteAccessAllowed)
					{
						DocumentManager manager = DocumentManager.GetInstance(solution);
						// The text is replaced only when the document maps back to a project file.
						IProjectFile projectFile = manager.GetProjectFile(document);
						if (projectFile != null)
						{
							projectFile.MarkReconciledWithExternalVersion();
							// Deleting the full range and inserting at offset 0 replaces the
							// entire contents with the serialized XML.
							document.DeleteText(new TextRange(0, document.GetTextLength()));
							document.InsertText(0, text);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Errors are logged and swallowed, so AddStringsToResxFile returns normally even
				// when the edit failed.
				Logger.LogExceptionSilently(e);
			}
		}
	}
}
