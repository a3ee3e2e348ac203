/*
 * Holds a map from OID strings to raw attribute bytes. It is filled either by copying selected
 * entries from a CMSAttributes set or by parsing XML, and it is written back to XML with each
 * value Base64-encoded. The OID is the dictionary key, so each OID appears at most once. Both the
 * copying constructor and the parser use Add, so either one throws on a repeated OID.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;

using JALLELIX.Xml;
using JALLELIX.Security.Cryptography.CMS;

namespace JALLELIX.ESign
{
  [Serializable]
  public sealed class AttributeCollection : ItemBase
  {
    #region Private Fields

    private const string FIELD_ATTRIBUTE = "Attribute";
    private const string FIELD_OID = "OID";
    private const string FIELD_VALUE = "Value";

    #endregion

    #region Private Members

    private Dictionary<string, byte[]> oidAttributes;

    #endregion

    #region ItemBase Members

    internal AttributeCollection(string nodeName, string targetNamespace)
      : base(nodeName, targetNamespace)
    {
      oidAttributes = new Dictionary<string, byte[]>();
    }

    #endregion

    #region Internal Members

    /// <summary>
    /// Copies only the requested OIDs for which attributes returns a non-null value, so OIDs it
    /// lacks are skipped; a null OID list leaves the collection empty.
    /// </summary>
    internal AttributeCollection(string nodeName, string targetNamespace, CMSAttributes attributes, params string[] extractAttrOids)
      : this(nodeName, targetNamespace)
    {
      if (extractAttrOids != null)
      {
        byte[] value;
        foreach (string oid in extractAttrOids)
        {
          value = attributes[oid];
          if (value != null)
          {
            oidAttributes.Add(oid, value);
          }
        }
      }
    }

    #endregion

    #region Public Members

    public byte[] this[string oid]
    {
      // Throws KeyNotFoundException for an OID that is not stored, so callers should check
      // Contains first.
      get { return oidAttributes[oid]; }
      internal set { oidAttributes[oid] = value; }
    }

    public bool Contains(string oid)
    {
      return oidAttributes.ContainsKey(oid);
    }

    #endregion

    #region Xml Serialization

    protected override void XmlCompileCore(XmlWriter writer, XmlSerializationOptions options)
    {
      foreach (KeyValuePair<string, byte[]> oidAttribute in oidAttributes)
      {
        writer.WriteStartElement(FIELD_ATTRIBUTE);
        writer.WriteAttributeString(FIELD_OID, oidAttribute.Key);
        writer.WriteAttributeString(FIELD_VALUE, Convert.ToBase64String(oidAttribute.Value));
        writer.WriteEndElement();
      }
    }

    protected override void XmlParseCore(XPathNavigator xmlNavigator)
    {
      string oidKey, oidValue;
      foreach (XPathNavigator navAttribute in xmlNavigator.SelectChildren(FIELD_ATTRIBUTE, TargetNamespace))
      {
        oidKey = ParseProperty(navAttribute, FIELD_OID, true);
        oidValue = ParseProperty(navAttribute, FIELD_VALUE, true);
        // Parsing adds to whatever is already stored rather than replacing it, and a repeated OID
        // or a Value that is not valid Base64 throws.
        oidAttributes.Add(oidKey, Convert.FromBase64String(oidValue));
      }
    }

    #endregion
  }
}
