/*
 * Collects fixed, untranslated name strings for the XML scripting layer: the names of script
 * tasks, such as If or ForEach, and of their settings, such as Condition or Into. Each value is
 * const, so it is compiled into the code that reads it, and changing one needs a rebuild of that
 * code. Because the class is internal, only this assembly can read the values. Most values equal
 * their field names; the differing ones are noted where they appear.
 */
using System;
using System.Text;

namespace JALLELIX.Xml.Scripting
{
    internal static class NonLocalizedStrings
    {
        public const string Name = "Name";
        public const string Type = "Type";
        public const string Text = "Text";
        public const string Operator = "Operator";
        /// <summary>
        /// Equal holds "Equal", while EqualsTask further down holds "Equals"; the two differ by one
        /// letter and cannot be swapped for each other.
        /// </summary>
        public const string Equal = "Equal";
        public const string Target = "Target";
        public const string Not = "Not";
        /// <summary>
        /// The value drops the Directive part of the field name and is just "Using".
        /// </summary>
        public const string UsingDirective = "Using";
        public const string Nullable = "Nullable";
        public const string IsCDATA = "IsCDATA";
        public const string Then = "Then";
        public const string Else = "Else";
        /// <summary>
        /// Task-suffixed fields here and below hold only the task name without the suffix, so
        /// InsertTask is "Insert" and IfTask is "If".
        /// </summary>
        public const string InsertTask = "Insert";
        public const string CopyTask = "Copy";
        public const string ValueTask = "Value";
        public const string AndTask = "And";
        public const string OrTask = "Or";
        public const string EqualsTask = "Equals";
        public const string SetVariableTask = "SetVariable";
        public const string DebugOutputTask = "DebugOutput";
        public const string IfTask = "If";
        public const string ContentsTask = "Contents";
        public const string NotEqualsTask = "NotEquals";
        public const string DeleteTask = "Delete";
        public const string MathTask = "Math";
        public const string GreaterTask = "Greater";
        public const string LessTask = "Less";
        public const string GetPropertyTask = "GetProperty";
        public const string SetTask = "Set";
        public const string IsEmptyTask = "IsEmpty";
        public const string SelectTask = "Select";
        public const string Perform = "Perform";
        public const string Condition = "Condition";
        public const string Into = "Into";
        public const string Before = "Before";
        public const string Node = "Node";
        /// <summary>
        /// Unlike the Task-suffixed fields above, these three field names equal their values.
        /// </summary>
        public const string ForEach = "ForEach";
        public const string Break = "Break";
        public const string Return = "Return";
        public const string Member = "Member";
        /// <summary>
        /// Its value is the plain string "Project", not the field name.
        /// </summary>
        public const string DefaultProjectXmlNodeName = "Project";
        public const string Column = "Column";
        public const string Columns = "Columns";
        public const string SqlInsert = "SqlInsert";
        public const string SqlUpdate = "SqlUpdate";
        public const string SqlDelete = "SqlDelete";
        public const string SqlSelect = "SqlSelect";
        public const string SqlExec = "SqlExec";

        /// <summary>
        /// Referenced as Connnection, as declared; its value is "Connection".
        /// </summary>
        public const string Connnection = "Connection";
        public const string Table = "Table";
        public const string Command = "Command";

        public const string IgnoreErrors = "IgnoreErrors";

        public const string IsScalar = "IsScalar";

        public const string Criteria = "Criteria";
        public const string Where = "Where";
        public const string TemplatePath = "TemplatePath";
        /// <summary>
        /// CriteriaBlocks and CriteriaBlock hold the shorter "Blocks" and "Block", which differ
        /// from each other only by the final s.
        /// </summary>
        public const string CriteriaBlocks = "Blocks";
        public const string CriteriaBlock = "Block";
        public const string Filter = "Filter";
        /// <summary>
        /// DateTask and FileTask follow the suffix rule and hold "Date" and "File".
        /// </summary>
        public const string DateTask = "Date";
        public const string Operation = "Operation";
        public const string Part = "Part";
        public const string FileTask = "File";
        public const string Path = "Path";
        public const string Append = "Append";
        public const string Write = "Write";
        public const string WriteLine = "WriteLine";
        public const string Delimiter = "Delimiter";
        public const string Tab = "Tab";
        public const string Comma = "Comma";
        public const string Semicolon = "Semicolon";
        public const string VerticalBar = "VerticalBar";
        public const string NewLine = "NewLine";
        public const string Space = "Space";
        public const string Custom = "Custom";
        public const string Aggregation = "Aggregation";
        public const string Sum = "Sum";
        public const string Max = "Max";
        public const string Min = "Min";
        public const string Count = "Count";
        public const string StartIndex = "StartIndex";
        public const string Length = "Length";
        public const string SubString = "SubString";
        public const string Regex = "Regex";
        public const string StringReplace = "StringReplace";
        public const string Base64Encode = "Base64Encode";
        public const string Base64Decode = "Base64Decode";
        public const string StringPadding = "StringPadding";
        public const string TotalWidth = "TotalWidth";
        public const string PaddingChar = "PaddingChar";
        public const string Direction = "Direction";
        public const string String = "String";
        public const string Format = "Format";
        public const string Culture = "Culture";
        public const string StringConcat = "StringConcat";
        public const string StringTrim = "StringTrim";
        public const string TrimChar = "TrimChar";
        public const string StringJoin = "StringJoin";
        public const string Seperator = "Seperator";
        public const string IgnoreEmptyValues = "IgnoreEmptyValues";
        public const string Character = "Character";
        public const string Mail = "Mail";
        public const string Transform = "Transform";
        /// <summary>
        /// CommandTask and Command (above) both hold "Command", so comparing a name against either
        /// gives the same result.
        /// </summary>
        public const string CommandTask = "Command";
        public const string TimeOut = "TimeOut";
        public const string WebInvoke = "WebInvoke";
        public const string Prefix = "Prefix";
        public const string Uri = "Uri";
        public const string RegisterNamespace = "RegisterNamespace";
        /// <summary>
        /// BrowseTableTask and EditTableTask hold "BrowseTable" and "EditTable".
        /// </summary>
        public const string BrowseTableTask = "BrowseTable";
        public const string EditTableTask = "EditTable";
        public const string TemplateNode = "TemplateNode";
        public const string DataPath = "DataPath";
        public const string RowId = "RowId";
        public const string MapAllColumns = "MapAllColumns";
        public const string ThrowException = "ThrowException";
        public const string CallImportedProject = "CallImportedProject";
        public const string Parameters = "Parameters";
        public const string Parameter = "Parameter";
        public const string Script = "Script";
        public const string Description = "Description";
        public const string BAPI = "BAPI";
        public const string ProjectType = "ProjectType";
        public const string SortExpression = "SortExpression";
        public const string WhileTask = "While";
        public const string Group = "Group";
        /// <summary>
        /// ReadLinesTask and FileExistTask hold "ReadLines" and "FileExist", while LineVariable
        /// between them keeps its full name as its value.
        /// </summary>
        public const string ReadLinesTask = "ReadLines";
        public const string LineVariable = "LineVariable";
        public const string FileExistTask = "FileExist";
        public const string Template = "Template";
        public const string TemplateList = "TemplateList";
        public const string Evaluate = "Evaluate";
        public const string XPath = "XPath";
        public const string DateTimeDifference = "DateTimeDifference";
        public const string DateTimeAdd = "DateTimeAdd";
        public const string DateTimePart = "DateTimePart";
        /// <summary>
        /// TimeSpanTask holds "TimeSpan", while the three DateTime names above keep their full
        /// field names as values.
        /// </summary>
        public const string TimeSpanTask = "TimeSpan";
        public const string Category = "Category";
        public const string WriteFtpFile = "WriteFtpFile";
        public const string FtpPath = "FtpPath";
        public const string UserName = "UserName";
        public const string Password = "Password";
        public const string Domain = "Domain";
        public const string Hash = "Hash";
        public const string UseSystem = "UseSystem";
        public const string Try = "Try";
        public const string Tasks = "Tasks";
        public const string Catch = "Catch";
        public const string Finally = "Finally";
        public const string Encoding = "Encoding";
    }
}
