using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;

namespace JALLELIX.Xml
{
	public class ServiceDefinition
	{
		private readonly string name;
		private readonly string targetNamespace;
		private readonly string serviceAddress;
		private readonly List<MethodDefinition> methods = new List<MethodDefinition>();

		[Obsolete("Use override with serviceAddress parameter instead.")]
		public ServiceDefinition(string name, string targetNamespace)
		{
			this.name = name;
			this.targetNamespace = targetNamespace;
		}

		public ServiceDefinition(string name, string targetNamespace, string serviceAddress)
		{
			this.name = name;
			this.targetNamespace = targetNamespace;
			this.serviceAddress = serviceAddress;
		}

		public string Name
		{
			get { return this.name; }
		}

		public string TargetNamespace
		{
			get { return this.targetNamespace; }
		}

		public string ServiceAddress
		{
			get { return this.serviceAddress; }
		}

		public IEnumerable<MethodDefinition> Methods
		{
			get { return this.methods; }
		}

		public MethodDefinition AddMethod(string methodName)
		{
			return this.AddMethod(methodName, null);
		}

		public MethodDefinition AddMethod(string methodName, Type returnType)
		{
			MethodDefinition newMethod = new MethodDefinition(methodName, returnType);
			this.methods.Add(newMethod);
			return newMethod;
		}

		public void Save(Stream stream)
		{
			// The writer is flushed but not disposed, so the caller's stream stays open.
			TextWriter writer = new StreamWriter(stream);
			this.Save(writer);
			writer.Flush();
		}

		public void Save(TextWriter writer)
		{
			ServiceDescription description = this.SaveAsObject();
			XmlTextWriter xmlWriter = new XmlTextWriter(writer);
			xmlWriter.Formatting = System.Xml.Formatting.Indented;
			xmlWriter.Indentation = 2;
			description.Write(xmlWriter);
		}

		public string SaveAsString()
		{
			string returnValue = null;

			using (MemoryStream stream = new MemoryStream())
			{
				this.Save(stream);
				// StreamWriter defaults to UTF-8, so the bytes are decoded with the same encoding;
				// a byte-order mark would appear as a leading character.
				returnValue = UTF8Encoding.UTF8.GetString(stream.ToArray());
			}
			
			return returnValue;
		}

		/// <summary>
		/// Builds one schema, port type and SOAP binding with the same "&lt;name&gt;Soap" name;
		/// each method then adds its schema items, messages, operation and binding operation.
		/// </summary>
		public ServiceDescription SaveAsObject()
		{
			PortType portType = new PortType();
			portType.DocumentationElement = null;
			portType.Name = this.name + "Soap";

			SoapBinding soapBinding = new SoapBinding();
			soapBinding.Transport = "http://schemas.xmlsoap.org/soap/http";
			soapBinding.Style = SoapBindingStyle.Document;

			Binding binding = new Binding();
			binding.Name = portType.Name;
			binding.Type = new XmlQualifiedName(portType.Name, this.targetNamespace);
			binding.Extensions.Add(soapBinding);

			XmlSchema schema = new XmlSchema();
			schema.ElementFormDefault = XmlSchemaForm.Qualified;
			schema.TargetNamespace = this.targetNamespace;

			ServiceDescription description = new ServiceDescription();
			description.Name = this.name;
			description.DocumentationElement = null;
			description.TargetNamespace = this.targetNamespace;
			description.Bindings.Add(binding);
			description.PortTypes.Add(portType);
			description.Types.DocumentationElement = null;
			description.Types.Schemas.Add(schema);

			List<string> names = new List<string>();

			foreach (MethodDefinition method in this.methods)
			{
				// Complex types are keyed by name alone, so a type used by several methods is
				// written only once and the first definition wins.
				foreach (XmlSchemaObject obj in this.CreateElements(method.Name, false, method.Parameters))
				{
					XmlSchemaComplexType type = obj as XmlSchemaComplexType;
					if (type != null)
					{
						if (names.Contains(type.Name))
							continue;
						else
							names.Add(type.Name);
					}

					// Schemas[0] is the schema added above, so every element goes into that single
					// schema.
					description.Types.Schemas[0].Items.Add(obj);
				}

				foreach (Message m in this.CreateMessages(method.Name, method.HasReturnParamater))
					description.Messages.Add(m);

				description.PortTypes[0].Operations.Add(CreateOperation(method.Name, method.HasReturnParamater));
				description.Bindings[0].Operations.Add(this.CreateBinding(method.Name, method.HasReturnParamater));
			}

			System.Web.Services.Description.Service service = this.CreateService();
			description.Services.Add(service);

			return description;
		}

		private System.Web.Services.Description.Service CreateService()
		{
			System.Web.Services.Description.Service returnValue =
				new System.Web.Services.Description.Service()
				{
					Name = this.Name,
				};
			
			Port port = new Port();
			port.Name = this.Name + "Soap";
			port.Binding = new XmlQualifiedName(port.Name, this.targetNamespace);
			returnValue.Ports.Add(port);

			if (ServiceAddress != null)
			{
				SoapAddressBinding soapAddressBinding = new SoapAddressBinding();
				soapAddressBinding.Location = ServiceAddress;
				port.Extensions.Add(soapAddressBinding);
			}

			return returnValue;
		}

		/// <summary>
		/// With isType false this yields the request element (method name) and the
		/// "&lt;name&gt;Response" element, followed by every nested complex type; with isType true
		/// it yields a named complex type holding only the non-return parameters.
		/// </summary>
		private XmlSchemaObject[] CreateElements(string elementName, bool isType, IEnumerable<ParameterDefinition> parameters)
		{
			List<XmlSchemaObject> items = new List<XmlSchemaObject>();

			XmlSchemaSequence seq = new XmlSchemaSequence();
			XmlSchemaSequence returnSeq = new XmlSchemaSequence();

			foreach (ParameterDefinition item in parameters)
			{
				XmlSchemaElement element = item.ToElement(this.targetNamespace);

				if (item.IsReturnParameter)
					returnSeq.Items.Add(element);
				else
					seq.Items.Add(element);

				// Recursion follows nested properties; a type that refers to itself would recurse
				// without end.
				if (item.HasSubParameters)
					items.AddRange(this.CreateElements(item.TypeName, true, item.GetSubParameters()));
			}

			if (isType)
			{
				XmlSchemaComplexType type = new XmlSchemaComplexType();
				type.Name = elementName;
				type.Particle = seq;
				items.Insert(0, type);
			}
			else
			{
				if (returnSeq.Items.Count > 0)
				{
					XmlSchemaComplexType returnType = new XmlSchemaComplexType();
					returnType.Particle = returnSeq;

					XmlSchemaElement returnElement = new XmlSchemaElement();
					returnElement.Name = elementName + "Response";
					returnElement.SchemaType = returnType;

					items.Insert(0, returnElement);
				}

				// A method with no input parameters gets a request element with an empty sequence,
				// as its SoapIn message points at an element of that name.
				XmlSchemaComplexType newType = new XmlSchemaComplexType();
				newType.Particle = seq;

				XmlSchemaElement element = new XmlSchemaElement();
				element.Name = elementName;
				element.SchemaType = newType;

				items.Insert(0, element);
			}

			return items.ToArray();
		}

		/// <summary>
		/// The part names and element names must match those built in CreateElements and
		/// CreateOperation, or the description will not resolve.
		/// </summary>
		private Message[] CreateMessages(string methodName, bool hasReturnValue)
		{
			MessagePart messagePart = new MessagePart();
			messagePart.Name = "parameters";
			messagePart.Element = new XmlQualifiedName(methodName, this.targetNamespace);

			Message message = new Message();
			message.Name = methodName + "SoapIn";
			message.DocumentationElement = null;
			message.Parts.Add(messagePart);

			if (hasReturnValue)
			{
				MessagePart returnPart = new MessagePart();
				returnPart.Name = "parameters";
				returnPart.Element = new XmlQualifiedName(methodName + "Response", this.targetNamespace);

				Message returnMessage = new Message();
				returnMessage.Name = methodName + "SoapOut";
				returnMessage.DocumentationElement = null;
				returnMessage.Parts.Add(returnPart);

				return new Message[] { message, returnMessage };
			}

			return new Message[] { message };
		}

		private OperationBinding CreateBinding(string methodName, bool hasReturnValue)
		{
			SoapBodyBinding bodyBinding = new SoapBodyBinding();
			bodyBinding.Use = SoapBindingUse.Literal;

			InputBinding input = new InputBinding();
			input.Extensions.Add(bodyBinding);

			OperationBinding binding = new OperationBinding();
			binding.Name = methodName;
			binding.Input = input;

			SoapOperationBinding soapBinding = new SoapOperationBinding();
			soapBinding.SoapAction = this.targetNamespace + methodName;
			soapBinding.Style = SoapBindingStyle.Document;
			binding.Extensions.Add(soapBinding);

			if (hasReturnValue)
			{
				OutputBinding output = new OutputBinding();
				// The same literal body binding object serves both input and output.
				output.Extensions.Add(bodyBinding);
				binding.Output = output;
			}

			return binding;
		}

		private Operation CreateOperation(string methodName, bool hasReturnValue)
		{
			Operation operation = new Operation();
			operation.DocumentationElement = null;
			operation.Name = methodName;

			OperationInput input = new OperationInput();
			input.DocumentationElement = null;
			input.Message = new XmlQualifiedName(methodName + "SoapIn", this.targetNamespace);
			operation.Messages.Add(input);

			if (hasReturnValue)
			{
				OperationOutput output = new OperationOutput();
				output.DocumentationElement = null;
				output.Message = new XmlQualifiedName(methodName + "SoapOut", this.targetNamespace);
				operation.Messages.Add(output);
			}

			return operation;
		}
	}
}
