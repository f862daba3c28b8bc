using System.CodeDom;
using System.IO;
using System.Linq;
using System.Resources;
using Microsoft.CSharp;
using SydeLor.RGreatEx.Resources;
using Xunit;

namespace SydeLor.Tests
{
	public class ResxGeneratorTests
	{
		[Fact]
		public void GeneratesPropertyAndFormatMethodAndReportsBadKey() {
			string resx = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".resx");
			using (ResXResourceWriter writer = new ResXResourceWriter(resx)) {
				writer.AddResource("Greeting", "Hello");
				writer.AddResource("Welcome", "Hello {0}, you have {1} mails");
				writer.AddResource("Bad\tKey", "x");
				writer.AddResource("Culture", "taken by the generated property");
				writer.AddResource("Farewell", "Bye");
				writer.AddResource("farewell", "bye");
			}
			ResxGenerator generator = new ResxGenerator(new CSharpCodeProvider());
			CodeCompileUnit unit = generator.Generate(resx, "Strings", "App.Resources", false, null);
			File.Delete(resx);

			CodeTypeDeclaration type = unit.Namespaces[0].Types[0];
			Assert.Equal("Strings", type.Name);
			CodeMemberProperty greeting = type.Members.OfType<CodeMemberProperty>().Single(p => p.Name == "Greeting");
			Assert.Equal("System.String", greeting.Type.BaseType);
			Assert.DoesNotContain(type.Members.OfType<CodeMemberMethod>(), m => m.Name == "GreetingFormat");
			CodeMemberMethod format = type.Members.OfType<CodeMemberMethod>().Single(m => m.Name == "WelcomeFormat");
			Assert.Equal(2, format.Parameters.Count);

			Assert.Equal(new[] { "Bad\tKey", "Culture", "farewell" }, generator.Errors.Select(e => e.ResourceKey).OrderBy(k => k).ToArray());
			Assert.DoesNotContain(type.Members.OfType<CodeMemberProperty>(), p => p.Name.Contains("Key") || p.Name == "Farewell");
		}
	}
}
