// The host's part: reads a knowledge base file into a KBModel, gets the template by name from
// TemplatesClassesFactory, hands it the instance and the element, and renders it on standard output.
namespace Example
{
	using System;
	using System.Linq;
	using System.Xml;
	using Artech.Architecture.Common.Objects;
	using Artech.Genexus.Common.Objects;
	using Artech.Packages.Patterns.Objects;
	using Artech.TemplateEngine;

	public static class Host
	{
		// Arguments: the knowledge base file, the template name, the element's internal path.
		public static int Main(string[] args)
		{
			XmlDocument kb = new XmlDocument();
			kb.Load(args[0]);
			KBModel model = new KBModel();
			PatternInstance instance = null;
			foreach (XmlElement element in kb.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				KBObject kbObject;
				if (element.Name == "Transaction")
				{
					Transaction trn = new Transaction();
					trn.Key.AddRange(element.GetAttribute("Key").Split(',', StringSplitOptions.TrimEntries));
					kbObject = trn;
				}
				else if (element.Name == "PatternSettings")
					kbObject = new PatternSettings { PatternPart = new PatternPart(element.InnerXml) };
				else
					kbObject = instance = new PatternInstance { PatternPart = new PatternPart(element.InnerXml) };
				kbObject.Name = element.GetAttribute("Name");
				kbObject.Model = model;
				model.Objects.Add(kbObject);
			}

			ITemplateInterface template = TemplatesClassesFactory.GetTemplateInstance(args[1]) as ITemplateInterface;
			if (template == null)
			{
				Console.Error.WriteLine("No template named " + args[1]);
				return 1;
			}
			template.PropertiesObject["Instance"] = instance;
			template.PropertiesObject["Element"] = new PatternInstanceElement { InternalPath = args[2] };
			template.RenderCode(Console.Out);
			return 0;
		}
	}
}
