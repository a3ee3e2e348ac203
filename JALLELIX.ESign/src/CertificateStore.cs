/*
 * Keeps a set of X.509 certificates in a collection store and hands them out as X509Certificate2
 * objects. Certificates come from raw bytes, from each file of a folder or from another store.
 * Adds through Add skip any certificate whose subject DN matches one already stored, while
 * Load(CertificateStore) copies the other store's list as it is. Lookups run store selectors by
 * subject or serial number, and Find walks the enumerator comparing simple names.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using JALLELIX.Security.Cryptography;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Math;
using JALLELIX.Security.Cryptography.X509;
using JALLELIX.Security.Cryptography.X509.Store;

using X509Certificate = JALLELIX.Security.Cryptography.X509.X509Certificate;

namespace JALLELIX.ESign
{
  public class CertificateStore : IEnumerable<X509Certificate2>
  {
    #region Private Members

    X509CertificateCollectionStore store;

    #endregion

    #region Public Members

    public CertificateStore(string certificatesFolder)
    {
      store = new X509CertificateCollectionStore();
      Load(certificatesFolder);
    }

    public CertificateStore()
    {
      store = new X509CertificateCollectionStore();
    }

    public void Add(byte[] rawData)
    {
      X509Certificate certificate = new X509Certificate(rawData);
      Add(certificate);
    }

    internal void Add(X509Certificate certificate)
    {
      //Programming Reference Guide_v2.3 consider duplicated files as malformed
      if (!Contains(certificate.SubjectDN))
        store.Add(certificate);
    }

    internal void AddRange(X509CertificateCollectionStore collection)
    {
      foreach (X509Certificate certificate in collection)
      {
        Add(certificate);
      }
    }

    public int Count
    {
      get { return store.Count; }
    }

    #endregion

    #region Internal Members

    public void Load(CertificateStore certificates)
    {
      store.Clear();
      // Bypasses Add, so duplicate subjects are not filtered when copying from another store.
      store.AddRange(certificates.List);
    }

    public void Load(string certificatesFolder)
    {
      // Clears first, so a null, empty or missing folder path leaves the store empty.
      store.Clear();
      if (!String.IsNullOrEmpty(certificatesFolder) && Directory.Exists(certificatesFolder))
      {
        byte[] buffer;
        string[] fileNames = Directory.GetFiles(certificatesFolder);

        foreach (string fileName in fileNames)
        {
          // A failure reading or adding one file is swallowed, so the remaining files still load;
          // empty files are skipped before any parsing.
          try
          {
            buffer = File.ReadAllBytes(fileName);
            if (buffer.Length > 0)
            {
              Add(buffer);
            }
          }
          catch
          {
            //Malformed certificate
          }
        }
      }
    }

    private bool Contains(X509Name subjectDN)
    {
      X509CertStoreSelector storeSelector = new X509CertStoreSelector();
      storeSelector.Subject = subjectDN;
      System.Collections.Generic.IList<X509Certificate> result = store.GetMatches(storeSelector);
      return result.Count > 0;
    }

    private bool Contains(DerInteger serialNumber)
    {
      X509CertStoreSelector storeSelector = new X509CertStoreSelector();
      storeSelector.SerialNumber = serialNumber;
      System.Collections.Generic.IList<X509Certificate> result = store.GetMatches(storeSelector);
      return result.Count > 0;
    }

    public bool Contains(string serialNumber)
    {
      // Reads the text as hexadecimal, so "1A" means serial number 26.
      BigInteger number = new BigInteger(serialNumber, 16);
      return Contains(new DerInteger(number));
    }

    /// <summary>
    /// Returns the first certificate whose subject and issuer simple names equal the identity's
    /// Name and IssuedBy, or null if none match. When identity.SerialNumber is set, the subject's
    /// first SERIALNUMBER attribute must also equal it, and a certificate that lacks that attribute
    /// is passed over.
    /// </summary>
    public X509Certificate2 Find(Identity identity)
    {
      X509Certificate2 result = null;
      string name, issuedBy;
      X509Name x500name;
      ArrayList values;

      foreach (X509Certificate2 certificate in this)
      {
        name = certificate.GetNameInfo(X509NameType.SimpleName, false);
        issuedBy = certificate.GetNameInfo(X509NameType.SimpleName, true);

        if (name == identity.Name && issuedBy == identity.IssuedBy)
        {
          if (identity.SerialNumber != null)
          {
            x500name = X509Name.GetInstance(Asn1Object.FromByteArray(certificate.SubjectName.RawData));
            values = x500name.GetValues(X509Name.SerialNumber);
            if (values.Count == 0 || values[0].ToString() != identity.SerialNumber)
            {
              continue;
            }

          }
          result = certificate;
          break;
        }
      }

      return result;
    }

    internal X509CertificateCollectionStore List
    {
      get { return store; }
    }

    #endregion

    #region IEnumerable<X509Certificate2> Members

    /// <summary>
    /// Builds a new X509Certificate2 from the encoded bytes at each step, so every enumeration
    /// yields new objects; the loop rereads store.Count on each pass.
    /// </summary>
    public IEnumerator<X509Certificate2> GetEnumerator()
    {
      X509Certificate2 current;
      for (int i = 0; i < store.Count; i++)
      {
        current = new X509Certificate2(store[i].GetEncoded());
        yield return current;
      }
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    #endregion
  }
}
