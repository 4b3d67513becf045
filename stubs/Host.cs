// A plain stand-in for the pattern host's SDK (the Artech.* assemblies), which can't be had here.
// It holds only the members that the template and the PuntoExe.Patterns classes call; it is not the SDK.
namespace Artech.TemplateEngine
{
	using System.IO;
	using Artech.Helper;

	public abstract class Template
	{
		protected void Write(TextWriter writer, object value) { writer.Write(value); }
	}

	public interface ITemplateInterface
	{
		PropertyTable PropertiesObject { get; set; }
		void RenderCode(TextWriter writer);
	}

	public interface ITemplateInfoInterface { }

	public interface IMainTemplateInterface { }
}

namespace Artech.Helper
{
	using System;
	using System.Collections.Generic;

	public class PropertySpec
	{
		public PropertySpec(string name, Type type, string category, string description) { }
	}

	public class PropertyTable
	{
		private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public List<PropertySpec> Properties { get; } = new List<PropertySpec>();

		public object this[string name]
		{
			get { return m_Values.GetValueOrDefault(name); }
			set { m_Values[name] = value; }
		}
	}
}

namespace Artech.Architecture.Common.Objects
{
	using System.Collections.Generic;

	public class KBModel
	{
		public List<KBObject> Objects { get; } = new List<KBObject>();
	}

	public class KBObject
	{
		public string Name { get; set; }
		public KBModel Model { get; set; }
	}

	public class KBObjectPart { }
}

namespace Artech.Genexus.Common
{
	using System;

	public static class PartType
	{
		public static readonly Guid Variables = new Guid("66d7f2ef-0541-4ad1-b2de-cf86272302bd");
	}

	public enum eDBType { BOOLEAN, CHARACTER }
}

namespace Artech.Genexus.Common.Objects
{
	using System.Collections.Generic;
	using Artech.Architecture.Common.Objects;

	public class Transaction : KBObject
	{
		public List<string> Key { get; } = new List<string>();
	}
}

namespace Artech.Packages.Patterns.Objects
{
	using System.Xml;
	using Artech.Architecture.Common.Objects;

	public class PatternPart
	{
		private readonly string m_Xml;

		public PatternPart(string xml) { m_Xml = xml; }

		public XmlDocument ToXmlDocument()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(m_Xml);
			return doc;
		}
	}

	public class PatternInstance : KBObject
	{
		public PatternPart PatternPart { get; set; }
	}

	public class PatternSettings : KBObject
	{
		public PatternPart PatternPart { get; set; }
	}

	public class PatternInstanceElement
	{
		public string InternalPath { get; set; }
	}
}

namespace Artech.Architecture.Common.Attributes { }
namespace Artech.Architecture.Common.Packages { }
namespace Artech.Architecture.Common.Helpers.ExternalObject { }
namespace Artech.Packages.Patterns.WorkWith.Generation.Common { }
