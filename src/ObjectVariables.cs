/*
 * Builds an ordered list of variable declarations and writes it as Variable XML elements, one per
 * line. Add keeps one declaration per name, so declaring a name again changes nothing and hands
 * back the first definition. GlobalConfigGeneral only holds whatever XmlDocument FromXml was last
 * given.
 */
namespace PuntoExe.Patterns.PXTools.Helper
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Security;
	using System.Xml;
	using Artech.Genexus.Common;

	public static class GlobalConfigGeneral
	{
		/// <summary>
		/// Null until FromXml is called; each call replaces the document.
		/// </summary>
		public static XmlDocument Config { get; private set; }

		public static void FromXml(XmlDocument doc) { Config = doc; }
	}

	public static class Variables
	{
		/// <summary>
		/// Each call builds a new list, and Pgmname and Pgmdesc are added first, so they lead every
		/// rendered list.
		/// </summary>
		public static ObjectVariables StandardVariables()
		{
			ObjectVariables variables = new ObjectVariables();
			variables.AddCommon("Pgmname", "", eDBType.CHARACTER);
			variables.AddCommon("Pgmdesc", "", eDBType.CHARACTER);
			return variables;
		}
	}

	public class VariableDefinition
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public string BasedOn { get; set; }
		public eDBType Type { get; set; }
		public bool Collection { get; set; }
	}

	public class ObjectVariables
	{
		private readonly List<VariableDefinition> m_Variables = new List<VariableDefinition>();

		public VariableDefinition AddBasedOnAttribute(string name, string description, string attribute)
		{
			return Add(new VariableDefinition { Name = name, Description = description, BasedOn = attribute });
		}

		public VariableDefinition AddCommon(string name, string description, eDBType type)
		{
			return Add(new VariableDefinition { Name = name, Description = description, Type = type });
		}

		// One variable to a name: a name that is already declared returns that variable.
		private VariableDefinition Add(VariableDefinition variable)
		{
			// The name comparison is exact and case-sensitive. If a name repeats, the earlier
			// definition is returned with its own fields. A caller that then sets Collection on
			// the result changes that earlier variable.
			VariableDefinition declared = m_Variables.Find(v => v.Name == variable.Name);
			if (declared != null)
				return declared;
			m_Variables.Add(variable);
			return variable;
		}

		public string ToKMW()
		{
			// Each Variable holds Description, then either BasedOn or Type, then Collection only
			// when it is true. For example, AddBasedOnAttribute("ProductId", "", "ProductId")
			// gives an empty Description and BasedOn "Attribute:ProductId". An empty list gives an
			// empty string.
			return string.Join("\n", m_Variables.Select(variable =>
				"<Variable Name=\"" + SecurityElement.Escape(variable.Name) + "\"><Properties>"
				+ Property("Description", variable.Description)
				+ (variable.BasedOn != null ? Property("BasedOn", "Attribute:" + variable.BasedOn) : Property("Type", variable.Type.ToString()))
				+ (variable.Collection ? Property("Collection", "True") : "")
				+ "</Properties></Variable>"));
		}

		/// <summary>
		/// Only the value is escaped; the property names passed in are fixed literals.
		/// </summary>
		private static string Property(string name, string value)
		{
			return "<Property><Name>" + name + "</Name><Value>" + SecurityElement.Escape(value) + "</Value></Property>";
		}
	}
}
