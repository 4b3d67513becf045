/*
 * Reads a pattern instance's XML into a PXOAVInstance: the Definition node, its parent transaction
 * (looked up by name in the model), its attribute prefix, its attribute names and the class names.
 * The model's pattern settings become a GlobalOAVConfig, which maps a setting name to its
 * configured text or falls back to the name itself. FromXml must run before Config is read, or
 * Config is null. DktOAVParameters resolves boolean flags for one element, falling back to the
 * Definition. GlobalOAV declares a variable for each key attribute of a transaction.
 */
namespace PuntoExe.Patterns.PXOAV
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using Artech.Architecture.Common.Objects;
	using Artech.Genexus.Common.Objects;
	using Artech.Packages.Patterns.Objects;

	public class PXOAVInstance
	{
		public PXOAVDefinition Definition { get; private set; }
		public List<string> Classes { get; private set; }

		public static PXOAVInstance Load(PatternInstance instance)
		{
			XmlDocument doc = instance.PatternPart.ToXmlDocument();
			// The instance XML must have Instance/Definition, because the lines below read
			// attributes from this node.
			XmlElement definition = (XmlElement)doc.SelectSingleNode("/Instance/Definition");
			PXOAVInstance oav = new PXOAVInstance();
			// ParentTransaction is the first Transaction whose Name matches exactly, or null if
			// none does. A missing AttributesPrefix attribute gives "" rather than null.
			// Attributes lists the Definition's direct Attribute children in document order.
			oav.Definition = new PXOAVDefinition
			{
				Node = definition,
				ParentTransaction = instance.Model.Objects.OfType<Transaction>().FirstOrDefault(trn => trn.Name == definition.GetAttribute("ParentTransaction")),
				AttributesPrefix = definition.GetAttribute("AttributesPrefix"),
				Attributes = Names(definition.SelectNodes("Attribute"))
			};
			// Gives an empty list, not null, when there are no Class elements; HasClasses relies
			// on that.
			oav.Classes = Names(doc.SelectNodes("/Instance/Classes/Class"));
			return oav;
		}

		private static List<string> Names(XmlNodeList nodes)
		{
			return nodes.Cast<XmlElement>().Select(node => node.GetAttribute("Name")).ToList();
		}
	}

	public class PXOAVDefinition
	{
		public XmlElement Node { get; set; }
		public Transaction ParentTransaction { get; set; }
		public string AttributesPrefix { get; set; }
		public List<string> Attributes { get; set; }
	}

	public class PXOAVSettings
	{
		private readonly PatternPart m_Part;

		private PXOAVSettings(PatternPart part) { m_Part = part; }

		public static PXOAVSettings Get(KBModel model)
		{
			// Uses the first PatternSettings in model order. Without one, an empty Settings
			// element makes every GlobalOAVConfig lookup fall back to the name itself.
			PatternSettings settings = model.Objects.OfType<PatternSettings>().FirstOrDefault();
			return new PXOAVSettings(settings != null ? settings.PatternPart : new PatternPart("<Settings />"));
		}

		public XmlDocument ToXmlDocument() { return m_Part.ToXmlDocument(); }
	}
}

namespace PuntoExe.Patterns.PXOAV.Helpers
{
	using System.Collections.Generic;
	using System.Xml;
	using Artech.Genexus.Common.Objects;
	using PuntoExe.Patterns.PXTools.Helper;

	public class GlobalOAVConfig
	{
		private readonly XmlDocument m_Settings;

		private GlobalOAVConfig(XmlDocument settings) { m_Settings = settings; }

		/// <summary>
		/// Static and shared. Each FromXml replaces it, so every reader sees the settings from the
		/// last call.
		/// </summary>
		public static GlobalOAVConfig Config { get; private set; }

		public static void FromXml(PXOAVSettings settings)
		{
			Config = new GlobalOAVConfig(settings.ToXmlDocument());
		}

		/// <summary>
		/// With Suffix DefinitionId set to Id, Suffix("DefinitionId", "Prd") gives "PrdId"; with no
		/// such setting it gives "PrdDefinitionId".
		/// </summary>
		public string Suffix(string name, string prefix) { return prefix + Setting("Suffix", name); }

		public string SystemAttribute(string name) { return Setting("SystemAttribute", name); }

		public string SystemSubtypeAttribute(string name, string prefix) { return prefix + SystemAttribute(name); }

		// The text of the setting of that kind and name, or the name itself where there is none.
		private string Setting(string kind, string name)
		{
			// The name goes into the XPath literal as is, so it must not contain an apostrophe. A
			// setting with empty text gives "", not the name.
			XmlNode node = m_Settings.SelectSingleNode("/Settings/" + kind + "[@Name='" + name + "']");
			return node != null ? node.InnerText : name;
		}
	}

	public class DktOAVParameters
	{
		/// <summary>
		/// node is null when no element matched; the Definition node is always consulted after it.
		/// </summary>
		public DktOAVParameters(PXOAVInstance oav, XmlNode node)
		{
			HasDefinitionId = Flag("HasDefinitionId", node, oav.Definition.Node);
			AllowDependencies = Flag("AllowDependencies", node, oav.Definition.Node);
		}

		public bool HasDefinitionId { get; private set; }
		public bool AllowDependencies { get; private set; }

		// The element's own attribute where it has one, else the Definition's, else false.
		private static bool Flag(string name, XmlNode node, XmlNode definition)
		{
			// The element's attribute wins even when its value is False, so a False on the element
			// hides a True on the Definition.
			XmlAttribute attribute = (node != null ? node.Attributes[name] : null) ?? definition.Attributes[name];
			// bool.Parse takes True or False in any case; any other text throws FormatException.
			return attribute != null && bool.Parse(attribute.Value);
		}
	}

	public static class InstanceHelper
	{
		public static bool HasClasses(List<string> classes) { return classes.Count > 0; }
	}

	public static class GlobalOAV
	{
		/// <summary>
		/// trn must not be null, so a Definition whose ParentTransaction matched no transaction
		/// fails here.
		/// </summary>
		public static void VariablesTrnKeys(Transaction trn, ObjectVariables variables)
		{
			VariablesAttributes(trn.Key, variables);
		}

		public static void VariablesAttributes(List<string> attributes, ObjectVariables variables)
		{
			// Each key attribute becomes a variable of the same name with an empty description.
			// Names already declared are kept once by ObjectVariables.
			foreach (string attribute in attributes)
				variables.AddBasedOnAttribute(attribute, "", attribute);
		}
	}
}
