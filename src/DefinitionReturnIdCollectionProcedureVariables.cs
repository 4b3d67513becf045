/*
 * Renders the Variables part of a generated procedure as text. A template class keeps its inputs
 * in a property table, reads the pattern instance and element from it, builds a variable list from
 * the pattern's settings, and writes that list inside a Part element. Instance and Element must be
 * set before RenderCode, since rendering dereferences both to load settings and to find the
 * element's XML node. A small factory maps the template's name to a new instance of the class and
 * returns null for any other name.
 */
namespace Artech.TemplateEngine
{
	using System;
	using System.IO;
	using System.ComponentModel;
	using Artech.Architecture.Common.Objects;
    using Artech.Packages.Patterns.Objects;
	using Artech.Genexus.Common;
	using Artech.Genexus.Common.Objects;
	using Artech.Architecture.Common.Attributes;
	using Artech.Packages.Patterns;
	using Artech.Packages.Patterns.WorkWith;
	using Artech.Packages.Patterns.WorkWith.Generation.Common;
	using System.Xml;
	using Artech.Architecture.Common.Packages;
	using Artech.Architecture.Common.Helpers.ExternalObject;
	


	[Serializable]
	public class DefinitionReturnIdCollectionProcedureVariables : Template, ITemplateInterface, ITemplateInfoInterface, IMainTemplateInterface
	{
		public DefinitionReturnIdCollectionProcedureVariables() { }

		/// <summary>
		/// Each instance gets its own table holding the four entries Object, Part, Instance and
		/// Element; the typed properties below read and write it by those keys.
		/// </summary>
		protected Artech.Helper.PropertyTable m_Properties = CreatePropertiesTable();

		public virtual bool IsMainTemplate
		{ get { return true; }}

		/// <summary>
		/// The backing field is static, so setting DirectoryName through one instance changes it
		/// for every instance; LanguageString, Description and TargetLanguage behave the same way.
		/// </summary>
		public virtual string DirectoryName
		{
			get{ return myDirectoryName; }
			set{ myDirectoryName = value; }
		}


		public virtual string LanguageString
		{
			get{ return myLanguageString; }
			set{ myLanguageString = value; }
		}

		public virtual string Description
		{
			get{ return myDescription; }
			set{ myDescription = value; }
		}

		public virtual string TargetLanguage
		{
			get{ return myTargetLanguage; }
			set{ myTargetLanguage = value; }
		}

		public virtual Artech.Helper.PropertyTable PropertiesObject
		{
			get{ return m_Properties; }
			set{ m_Properties = value; }
		}


        [Description("")]
        public virtual Artech.Architecture.Common.Objects.KBObject Object
        {
            get
            {
                // The getter casts whatever is stored under the key, so a value of another type
                // stored there makes this throw InvalidCastException.
                return (Artech.Architecture.Common.Objects.KBObject)m_Properties["Object"];
            }
            set
            {
                m_Properties["Object"] = value;
            }
        }
        
			[Description("")]
			public virtual Artech.Architecture.Common.Objects.KBObjectPart Part
			{
				get
				{
					return (Artech.Architecture.Common.Objects.KBObjectPart)m_Properties["Part"];
				}
				set
				{
					m_Properties["Part"] = value;
				}
			}
        
			[Description("")]
			public virtual Artech.Packages.Patterns.Objects.PatternInstance Instance
			{
				get
				{
					return (Artech.Packages.Patterns.Objects.PatternInstance)m_Properties["Instance"];
				}
				set
				{
					m_Properties["Instance"] = value;
				}
			}
        
			[Description("")]
			public virtual Artech.Packages.Patterns.Objects.PatternInstanceElement Element
			{
				get
				{
					return (Artech.Packages.Patterns.Objects.PatternInstanceElement)m_Properties["Element"];
				}
				set
				{
					m_Properties["Element"] = value;
				}
			}
        		
		/// <summary>
		/// Replaces the whole table, discarding any Object, Part, Instance or Element set earlier.
		/// </summary>
		public virtual void CreateEmptyPropertiesTable()
		{
			m_Properties = CreatePropertiesTable();
		}

		/// <summary>
		/// Output is the opening Part tag, the serialized variable list, then the closing tag;
		/// nothing is written between the tags until every variable has been added.
		/// </summary>
		public virtual void RenderCode(System.IO.TextWriter writer)
		{
			// The part type is written between the quotes of the type attribute, and the tag
			// closes on the next write.
			Write(writer, @"<Part type=""");
			Write(writer, Artech.Genexus.Common.PartType.Variables);
			Write(writer, @""">
");
 PuntoExe.Patterns.PXOAV.PXOAVInstance oav = PuntoExe.Patterns.PXOAV.PXOAVInstance.Load(Instance);
			PuntoExe.Patterns.PXOAV.PXOAVSettings config = PuntoExe.Patterns.PXOAV.PXOAVSettings.Get(Instance.Model);
            // The Suffix, SystemSubtypeAttribute and SystemAttribute lookups below read
            // GlobalOAVConfig.Config after these calls load it from the model's settings, so they
            // must come first.
            PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.FromXml(config);
            PuntoExe.Patterns.PXTools.Helper.GlobalConfigGeneral.FromXml(config.ToXmlDocument());

            XmlDocument doc = Instance.PatternPart.ToXmlDocument();
            // The element's node is found in the pattern part's XML by its internal path; together
            // with the loaded instance it yields the parameters whose HasDefinitionId and
            // AllowDependencies flags choose which variables are added.
            XmlNode node = doc.SelectSingleNode(Element.InternalPath);
            PuntoExe.Patterns.PXOAV.Helpers.DktOAVParameters parameters = new PuntoExe.Patterns.PXOAV.Helpers.DktOAVParameters(oav, node);
            PuntoExe.Patterns.PXTools.Helper.ObjectVariables variables = PuntoExe.Patterns.PXTools.Helper.Variables.StandardVariables();
            Transaction trn = oav.Definition.ParentTransaction;
            bool hasClasses = PuntoExe.Patterns.PXOAV.Helpers.InstanceHelper.HasClasses(oav.Classes);
            string attrPrefix = oav.Definition.AttributesPrefix;
            // Names are chained: the definition prefix is derived from the attributes prefix, and
            // every later name is derived from the definition prefix. Each variable takes the same
            // name as the attribute it is based on.
            string definitionPrefix = PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.Config.Suffix("DefinitionAttributes", attrPrefix);
            string definitionIdSuffix = PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.Config.Suffix("DefinitionId", definitionPrefix);
            string parentIdSuffix = PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.Config.Suffix("DefinitionParentId", definitionPrefix);
            string oavAttributeIdSuffix = PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.Config.SystemSubtypeAttribute("OAVAttributeId", definitionPrefix);
            string orderSuffix = PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.Config.Suffix("DefinitionOrder", definitionPrefix);
            string categorySuffix = PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.Config.Suffix("DefinitionCategory", definitionPrefix);
            string classSuffix = PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.Config.Suffix("DefinitionClass", definitionPrefix);
            string definitionAttributeTypeName = PuntoExe.Patterns.PXOAV.Helpers.GlobalOAVConfig.Config.SystemAttribute("OAVAttributeId");
            PuntoExe.Patterns.PXTools.Helper.VariableDefinition variable;

            // The definition id variable is added only when the parameters report a definition id.
            bool hasDefinitionId = parameters.HasDefinitionId;
            

            //variables needed to recurse
            if (hasDefinitionId)
                variables.AddBasedOnAttribute(definitionIdSuffix, "", definitionIdSuffix);
            variables.AddBasedOnAttribute(definitionAttributeTypeName, "", definitionAttributeTypeName);
            
            variables.AddBasedOnAttribute(orderSuffix, "", orderSuffix);
            variables.AddBasedOnAttribute(categorySuffix, "", categorySuffix);

            // Three boolean work variables are added whatever the parameters say.
            variables.AddCommon("HasChilds", "", eDBType.BOOLEAN);
            variables.AddCommon("Exit", "", eDBType.BOOLEAN);
            variables.AddCommon("FindChild", "", eDBType.BOOLEAN);
            
            
            
            // With dependencies there are three collections, for parent id, definition id and
            // order; without them there is only a collection of attribute type ids. For example,
            // if the order name resolved to Ord, the variable OrdCollection is based on attribute
            // Ord and flagged as a collection.
            if (parameters.AllowDependencies)
            {
                variable = variables.AddBasedOnAttribute(parentIdSuffix + "Collection", "", parentIdSuffix);
                variable.Collection = true;
                variable = variables.AddBasedOnAttribute(definitionIdSuffix + "Collection", "", definitionIdSuffix);
                variable.Collection = true;
                variable = variables.AddBasedOnAttribute(orderSuffix + "Collection", "", orderSuffix);
                variable.Collection = true;
            }
            else
            {
                variable = variables.AddBasedOnAttribute(definitionAttributeTypeName + "Collection", "", definitionAttributeTypeName);
                variable.Collection = true;
            }

            // The class variable is added only when the instance has classes.
            if (hasClasses)
                variables.AddBasedOnAttribute(classSuffix, "", classSuffix);


            // With dependencies, a scalar parent id variable is added next to the parent id
            // collection.
            if (parameters.AllowDependencies)
                variables.AddBasedOnAttribute(parentIdSuffix, "", parentIdSuffix);

            // Adding variables for keys of the transaction.
            PuntoExe.Patterns.PXOAV.Helpers.GlobalOAV.VariablesTrnKeys(trn, variables);

            // One variable is added per definition attribute, after the transaction keys, so all
            // additions happen before ToKMW serializes the list.
            PuntoExe.Patterns.PXOAV.Helpers.GlobalOAV.VariablesAttributes(oav.Definition.Attributes, variables);
            // Writing the generated variables part.
            Write(writer, variables.ToKMW());
            Write(writer, @"
");
 // Closes the Part element opened at the start of the method.
 Write(writer, @"</Part>


");
 
			
			
			
			
		}
		
		public virtual void DisposeDomain()
		{
		}

		
		
		/// <summary>
		/// The spec names here match the keys the typed properties use, so each accessor finds its
		/// entry.
		/// </summary>
		private static Artech.Helper.PropertyTable CreatePropertiesTable()
		{
			Artech.Helper.PropertyTable pTable = new Artech.Helper.PropertyTable();
            Artech.Helper.PropertySpec pSpec;
            
				pSpec = new Artech.Helper.PropertySpec("Object", typeof(Artech.Architecture.Common.Objects.KBObject), "", "");
				pTable.Properties.Add(pSpec);

		    
		        
				pSpec = new Artech.Helper.PropertySpec("Part", typeof(Artech.Architecture.Common.Objects.KBObjectPart), "", "");
				pTable.Properties.Add(pSpec);

		    
		        
				pSpec = new Artech.Helper.PropertySpec("Instance", typeof(Artech.Packages.Patterns.Objects.PatternInstance), "", "");
				pTable.Properties.Add(pSpec);

		    
		        
				pSpec = new Artech.Helper.PropertySpec("Element", typeof(Artech.Packages.Patterns.Objects.PatternInstanceElement), "", "");
				pTable.Properties.Add(pSpec);

		    
		        
            
            return pTable;
		}

		/// <summary>
		/// Static defaults shared by all instances and returned by the properties above until a
		/// setter replaces them.
		/// </summary>
		private static string myDirectoryName = @"P:\Patterns\SamplePatterns\5.0\for XTilo\DktCompiler\PXOAV\";
		public static string	myLanguageString		 = "C#";
		public static string	myDescription			 = "Selection Web Form";
		public static string	myTargetLanguage		 = "GX";
	}

	[Serializable]
	public class TemplatesClassesFactory
	{
		/// <summary>
		/// The private constructor leaves the static method as the only way to use the class.
		/// </summary>
		private TemplatesClassesFactory() {}

		/// <summary>
		/// The name is compared by exact, case-sensitive equality; any other name, null included,
		/// yields null instead of an exception.
		/// </summary>
		public static Template GetTemplateInstance(string templateName)
		{
			if (templateName=="DefinitionReturnIdCollectionProcedureVariables")
			{
				return new DefinitionReturnIdCollectionProcedureVariables();
			}
 			return null;
		}
	}
}
