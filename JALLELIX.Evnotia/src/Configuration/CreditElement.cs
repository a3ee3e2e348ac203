using System.Configuration;

namespace JALLELIX.Evnotia.Configuration
{
    /// <summary>
    /// Bir operasyonun kaç krediye mal olduğunu tutan element (credit).
    /// </summary>
    public class CreditElement : ConfigurationElement
    {
        private ConfigurationProperty operation;
        private ConfigurationProperty value;

        public CreditElement()
        {
            operation = new ConfigurationProperty("operation", typeof(OperationType), OperationType.None);
            value = new ConfigurationProperty("value", typeof(int), 0);

            Properties.Add(operation);
            Properties.Add(value);
        }

        /// <summary>
        /// Kredinin ait olduğu operasyon tipi
        /// </summary>
        public OperationType Operation
        { get { return (OperationType)base[operation]; } }

        /// <summary>
        /// Operasyonun kredi miktarı
        /// </summary>
        public int Value
        { get { return (int)base[value]; } }
    }
}
