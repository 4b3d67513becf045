/*
 * Exercises the DefinitionReturnIdCollectionProcedureVariables template the way the host does.
 * Each test builds a model with transaction Product keyed by ProductId, optional pattern settings,
 * and an instance whose Definition carries the given flags. It fetches the template by name, sets
 * the Instance and Element properties, renders to a string and parses the output as XML. The
 * assertions check the Variable names in order and some property texts, covering flag precedence,
 * naming with and without settings, and duplicate names.
 */
namespace Tests
{
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;
	using Artech.Architecture.Common.Objects;
	using Artech.Genexus.Common;
	using Artech.Genexus.Common.Objects;
	using Artech.Packages.Patterns.Objects;
	using Artech.TemplateEngine;
	using Xunit;

	public class TemplateTests
	{
		/// <summary>
		/// Maps each suffix key to a short text and OAVAttributeId to OAVAttId, which gives names
		/// such as PrdDefId and PrdDefOrder in the expected lists.
		/// </summary>
		private const string Settings = "<Settings><Suffix Name='DefinitionAttributes'>Def</Suffix><Suffix Name='DefinitionId'>Id</Suffix>"
			+ "<Suffix Name='DefinitionParentId'>ParentId</Suffix><Suffix Name='DefinitionOrder'>Order</Suffix><Suffix Name='DefinitionCategory'>Category</Suffix>"
			+ "<Suffix Name='DefinitionClass'>Class</Suffix><SystemAttribute Name='OAVAttributeId'>OAVAttId</SystemAttribute></Settings>";

		// Renders the template as the host does, for the element at path of an instance of transaction Product.
		private static XElement Render(string flags, string procedure, string settings = Settings, string attribute = "PrdDefName", string path = "/Instance/Procedure", string classes = "<Class Name='Size'/>")
		{
			// flags are spliced into the Definition's attributes and procedure is appended after
			// Classes. Both are raw XML fragments and must be well formed. A null settings adds no
			// PatternSettings, so every name falls back to its setting key.
			KBModel model = new KBModel();
			Transaction trn = new Transaction { Name = "Product", Model = model };
			trn.Key.Add("ProductId");
			model.Objects.Add(trn);
			if (settings != null)
				model.Objects.Add(new PatternSettings { Model = model, PatternPart = new PatternPart(settings) });
			PatternInstance instance = new PatternInstance { Model = model, PatternPart = new PatternPart("<Instance><Definition ParentTransaction='Product' AttributesPrefix='Prd' "
				+ flags + "><Attribute Name='" + attribute + "'/></Definition><Classes>" + classes + "</Classes>" + procedure + "</Instance>") };
			ITemplateInterface template = (ITemplateInterface)TemplatesClassesFactory.GetTemplateInstance("DefinitionReturnIdCollectionProcedureVariables");
			template.PropertiesObject["Instance"] = instance;
			template.PropertiesObject["Element"] = new PatternInstanceElement { InternalPath = path };
			StringWriter writer = new StringWriter();
			template.RenderCode(writer);
			// The rendered text must be one root element; the tests read its type attribute and
			// its Variable children.
			return XElement.Parse(writer.ToString());
		}

		private static string[] Names(XElement part)
		{
			return part.Elements("Variable").Select(variable => (string)variable.Attribute("Name")).ToArray();
		}

		[Fact]
		public void FactoryGivesTheTemplateByItsNameOnly()
		{
			// Lookup is by exact name, and any other name gives null, which the host reports as an
			// error.
			Assert.IsType<DefinitionReturnIdCollectionProcedureVariables>(TemplatesClassesFactory.GetTemplateInstance("DefinitionReturnIdCollectionProcedureVariables"));
			Assert.Null(TemplatesClassesFactory.GetTemplateInstance("Other"));
		}

		[Fact]
		public void RendersTheVariablesOfAProcedureWithDefinitionIdAndDependencies()
		{
			XElement part = Render("AllowDependencies='True'", "<Procedure HasDefinitionId='True'/>");
			Assert.Equal(PartType.Variables.ToString(), (string)part.Attribute("type"));
			// Pgmname and Pgmdesc come first, and the transaction key ProductId and the Definition
			// attribute PrdDefName come last, after the template's own variables.
			Assert.Equal(new[] { "Pgmname", "Pgmdesc", "PrdDefId", "OAVAttId", "PrdDefOrder", "PrdDefCategory", "HasChilds", "Exit", "FindChild",
				"PrdDefParentIdCollection", "PrdDefIdCollection", "PrdDefOrderCollection", "PrdDefClass", "PrdDefParentId", "ProductId", "PrdDefName" }, Names(part));
			// A variable's text is its property names and values in order.
			Assert.Equal("DescriptionBasedOnAttribute:PrdDefParentIdCollectionTrue", part.Elements("Variable").ElementAt(9).Value);
			// Index 6 is HasChilds, a typed variable with no BasedOn, so its text shows Type
			// BOOLEAN.
			Assert.Equal("DescriptionTypeBOOLEAN", part.Elements("Variable").ElementAt(6).Value);
		}

		[Fact]
		public void ElementFlagsWinOverTheDefinitionsAndAnUnmatchedPathTakesTheDefinitions()
		{
			// Without dependencies: one attribute-type collection and no parent id; without classes, no class variable.
			XElement part = Render("HasDefinitionId='True' AllowDependencies='True'", "<Procedure AllowDependencies='False'/>", classes: "");
			// The Procedure's AllowDependencies False overrides the Definition's True, while
			// HasDefinitionId comes from the Definition, since the Procedure lacks it.
			Assert.Equal(new[] { "Pgmname", "Pgmdesc", "PrdDefId", "OAVAttId", "PrdDefOrder", "PrdDefCategory", "HasChilds", "Exit", "FindChild",
				"OAVAttIdCollection", "ProductId", "PrdDefName" }, Names(part));
			Assert.Equal("DescriptionBasedOnAttribute:OAVAttIdCollectionTrue", part.Elements("Variable").ElementAt(9).Value);

			// No element is at this path, so both flags come from the Definition:
			// AllowDependencies is true and HasDefinitionId is missing, so false. This gives
			// PrdDefParentId but no PrdDefId.
			part = Render("AllowDependencies='True'", "<Procedure AllowDependencies='False'/>", path: "/Instance/Nothing");
			Assert.Contains("PrdDefParentId", Names(part));
			Assert.DoesNotContain("PrdDefId", Names(part));
		}

		[Fact]
		public void NamesComeFromTheKeysWithoutSettingsAndASystemAttributeRenamesTheAttributeType()
		{
			// Without settings every suffix is its key, for example "Prd" + "DefinitionAttributes"
			// + "DefinitionId". Skip(2) passes over Pgmname and Pgmdesc.
			Assert.Equal(new[] { "PrdDefinitionAttributesDefinitionId", "OAVAttributeId", "PrdDefinitionAttributesDefinitionOrder" },
				Names(Render("HasDefinitionId='True'", "<Procedure/>", null)).Skip(2).Take(3));

			// Only the system attribute is set, so suffixes still fall back to their keys while
			// the attribute-type variable and its collection take the name AttType.
			string[] names = Names(Render("", "<Procedure/>", "<Settings><SystemAttribute Name='OAVAttributeId'>AttType</SystemAttribute></Settings>"));
			Assert.Equal(new[] { "AttType", "PrdDefinitionAttributesDefinitionOrder" }, names.Skip(2).Take(2));
			Assert.Contains("AttTypeCollection", names);
		}

		[Fact]
		public void ANameDeclaredTwiceIsDeclaredOnce()
		{
			// PrdDefName is replaced by ProductId, which is also the transaction key.
			// Assert.Single checks that the name occurs exactly once.
			Assert.Single(Names(Render("", "<Procedure/>", attribute: "ProductId")), "ProductId");
		}
	}
}
