using System.Xml;

namespace JALLELIX.Xml.Scripting
{
    /// <summary>Provides methods for editing a script. Normaly used by a <see cref="T:JALLELIX.Xml.Scripting.TemplateTask" /></summary>
    public interface IScriptTemplateEditor
    {
        /// <summary>Preprocesses a template</summary>
        /// <param name="template">Script Template</param>
        /// <returns>
        /// Processed template<br />
        /// null if no processing is necessary
        /// </returns>
        string PreProcess(string template);

        /// <summary>Performes a postproccessing of a template</summary>
        /// <param name="template">Template</param>
        /// <returns>
        /// Processed template<br />
        /// null if no postprocessing is necessary
        /// </returns>
        string PostProcess(string template);

        /// <summary>Validates the preprocessed template</summary>
        /// <returns>True if the template is valid</returns>
        bool Validate();
    }
}
