using System.Globalization;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Xml.Tree;
using StandIn;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.i18n.XmlResource;
using SydeLor.RGreatEx.Utils.Xml;
using Xunit;

namespace SydeLor.Tests
{
	public class ResourceModelTests
	{
		/// <summary>
		/// The neutral file has Hello (with a comment) and Bye; the German file has only Hello. The
		/// Designer class is an empty stub.
		/// </summary>
		private static TestSolution CultureSolution() {
			return new TestSolution()
				.Write("App/App.csproj", TestSolution.Project(
					"<EmbeddedResource Include=\"Strings.resx\"><Generator>ResXFileCodeGenerator</Generator><LastGenOutput>Strings.Designer.cs</LastGenOutput></EmbeddedResource>",
					"<EmbeddedResource Include=\"Strings.de.resx\" />",
					"<Compile Include=\"Strings.Designer.cs\"><AutoGen>True</AutoGen><DependentUpon>Strings.resx</DependentUpon></Compile>"))
				.Write("App/Strings.resx", TestSolution.Resx(TestSolution.Data("Hello", "Hello, world", "greeting"), TestSolution.Data("Bye", "Good bye")))
				.Write("App/Strings.de.resx", TestSolution.Resx(TestSolution.Data("Hello", "Hallo, Welt")))
				.Write("App/Strings.Designer.cs", "namespace App { internal class Strings { } }\n");
		}

		private static ResourceFile Resource(Solution solution, string name, out ResourceProvider provider) {
			Project project = solution.Projects.Single();
			provider = new ResxFileProviderFactory().Create(project);
			return provider.CreateResourceFile(project.AllFiles.Single(f => f.Name == name));
		}

		[Fact]
		public void ReadsEntriesAndCommentsAndWritesAddedAndRenamedEntriesBack() {
			using (var test = CultureSolution()) {
				ResourceProvider provider;
				ResourceFile strings = Resource(test.Open(), "Strings.resx", out provider);
				Assert.Equal("Hello, world", strings.StringByKey["Hello"]);
				Assert.Equal(new[] { "Bye" }, strings.FindStringKeys("Good bye").ToArray());
				// The comment is read from the XML tag; StringByKey holds values only.
				IXmlTag hello = strings.ProjectFile.GetXmlPsi().InnerTags[0].InnerTags.OfType<IXmlTag>().First(t => t.GetAttribute("name") != null && t.GetAttribute("name").UnquotedValue == "Hello");
				Assert.Equal("greeting", hello.GetResourceEntry().Comment);

				provider.AddStringToResxFile(strings, "Welcome", "Welcome {0}!", "shown at start");
				provider.RenameResourceKey(strings, "Bye", "Farewell");
				// Documents are saved before the solution is opened again from disk. Otherwise the
				// reread would see the old file.
				Host.Documents(strings.ProjectFile.GetSolution()).SaveAll();

				ResourceFile reread = Resource(test.Open(), "Strings.resx", out provider);
				Assert.Equal("Welcome {0}!", reread.StringByKey["Welcome"]);
				Assert.Equal("Good bye", reread.StringByKey["Farewell"]);
				// A rename removes the old key; it does not copy it.
				Assert.False(reread.StringByKey.ContainsKey("Bye"));
				Assert.Equal("Hello, world", reread.StringByKey["Hello"]);
				Assert.Contains("<comment>shown at start</comment>", test.Read("App/Strings.resx"));
			}
		}

		[Fact]
		public void TellsTheDefaultCultureFileFromItsCultureFiles() {
			using (var test = CultureSolution()) {
				Solution solution = test.Open();
				ResourceProvider provider;
				ResourceFile neutral = Resource(solution, "Strings.resx", out provider);
				ResourceFile german = provider.CreateResourceFile(solution.AllFiles.Single(f => f.Name == "Strings.de.resx"));

				Assert.False(neutral.IsCultureSpecific);
				Assert.True(german.IsCultureSpecific);
				Assert.Equal(CultureInfo.GetCultureInfo("de"), german.GetCultureInfo());
				// The relations run one way only; the reversed calls are false.
				Assert.True(german.IsCultureSpecificFor(neutral));
				Assert.True(neutral.IsDefaultCultureFor(german));
				Assert.False(neutral.IsCultureSpecificFor(german));
				Assert.False(german.IsDefaultCultureFor(neutral));
			}
		}

		[Theory]
		[InlineData("CsApp", "Resources.resx", "Greeting", "CsApp/Program.cs:12:32", "CsApp.Properties.Resources.Greeting")]
		[InlineData("VbApp", "Strings.resx", "PressKey", "VbApp/Module1.vb:7:30", "VbApp.Strings.PressKey")]
		public void CodeProviderGivesTheTypedAccessorCodeOfAKey(string projectName, string resx, string key, string literalAt, string code) {
			using (var editor = new Editor()) {
				Project project = editor.Solution.Projects.Single(p => p.Name == projectName);
				ResourceProvider provider = new ResxFileProviderFactory().Create(project);
				ResourceFile file = provider.CreateResourceFile(project.AllFiles.Single(f => f.Name == resx));
				ResourceCodeProvider codeProvider = provider.CodeProviders.First(c => c.Supported(file));
				ResourceAccessor accessor = codeProvider.GetResourceAccessors(file, key).Single();
				// The literal at the given position is the context for the built expression. The
				// expected text is fully qualified.
				IExpression literal = new DataProvider(editor.Solution, Position.Open(editor.Solution, literalAt)).GetSelectedElement<IExpression>(true, true);
				Assert.Equal(code, codeProvider.CreateExpression(accessor, literal).GetText());
			}
		}

		[Fact]
		public void KeyThatCollidesWithAGeneratedMemberIsReportedAsUsed() {
			using (var test = CultureSolution()) {
				ResourceProvider provider;
				ResourceFile strings = Resource(test.Open(), "Strings.resx", out provider);
				// The exact type check leaves out subclasses, which OfType would also return.
				ResourceCodeProvider codeProvider = provider.CodeProviders.OfType<ResxStronglyTypedCodeProvider>().Single(p => p.GetType() == typeof(ResxStronglyTypedCodeProvider));
				Assert.True(codeProvider.Supported(strings));
				// Names that collide with generated members give null. "Bad Key" comes back as
				// "Bad_Key", and a free name comes back as it is.
				Assert.Null(codeProvider.VerifyResourceName("ResourceManager"));
				Assert.Null(codeProvider.VerifyResourceName("culture"));
				Assert.Equal("Bad_Key", codeProvider.VerifyResourceName("Bad Key"));
				Assert.Equal("Welcome", codeProvider.VerifyResourceName("Welcome"));
			}
		}
	}
}
