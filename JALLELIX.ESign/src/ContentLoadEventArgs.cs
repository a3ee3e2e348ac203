/*
 * Event data carrying a settable byte array of loaded content.
 */
using System;

namespace JALLELIX.ESign
{
  public class ContentLoadEventArgs : EventArgs
  {
    private byte[] data;

    public byte[] Data
    {
      get { return data; }
      set { data = value; }
    }
  }
}
