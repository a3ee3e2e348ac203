/*
 * Collects a method's named parameters in the order added, each built by ParameterDefinition from
 * either a CLR type or schema XML. A return type given to the constructor becomes an extra
 * parameter marked as the return value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace JALLELIX.Xml
{
	public class MethodDefinition
	{
		private readonly string name;
		private bool hasReturnParamater;
		private readonly List<ParameterDefinition> parameters = new List<ParameterDefinition>();

		internal MethodDefinition(string name, Type returnType)
		{
			this.name = name;

			if (returnType != null)
			{
				// A return of XmlSchemaElement goes through the XML overload with no XML, giving
				// an open schema-plus-any content type; for a method named Add the return
				// parameter is named AddResult.
				if (returnType.Equals(typeof(XmlSchemaElement)))
					this.AddParameter(name + "Result", (string)null, true);
				else
					this.AddParameter(name + "Result", returnType, true);
			}
		}

		internal MethodDefinition(string name) : this(name, null) { }

		public string Name
		{
			get { return this.name; }
		}

		public bool HasReturnParamater
		{
			get { return this.hasReturnParamater; }
		}

		public IEnumerable<ParameterDefinition> Parameters
		{
			get { return this.parameters; }
		}

		/// <summary>
		/// The public overloads always add input parameters; only the constructor can mark one as
		/// the return value.
		/// </summary>
		public ParameterDefinition AddParameter(string parameterName, string parameterXml)
		{
			return this.AddParameter(parameterName, parameterXml, false);
		}

		private ParameterDefinition AddParameter(string parameterName, string parameterXml, bool isReturnParameter)
		{
			ParameterDefinition newParam = new ParameterDefinition(parameterName, parameterXml, isReturnParameter);
			this.parameters.Add(newParam);

			if (isReturnParameter)
				this.hasReturnParamater = true;

			return newParam;
		}

		public ParameterDefinition AddParameter(string parameterName, Type parameterType)
		{
			return this.AddParameter(parameterName, parameterType, false);
		}

		private ParameterDefinition AddParameter(string parameterName, Type parameterType, bool isReturnParameter)
		{
			ParameterDefinition newParam = new ParameterDefinition(parameterName, parameterType, isReturnParameter);
			this.parameters.Add(newParam);

			if (isReturnParameter)
				this.hasReturnParamater = true;

			return newParam;
		}
	}
}
