using System.Configuration;

namespace JALLELIX.Evnotia.Configuration
{
    /// <summary>
    /// Zaman damgası alınırken gerekli olan ayarları her bir uygulamandan tek bir noktada almayı sağlar.
    /// 
    /// <para>Böylece ayarların yeniden dağıtılması ihtiyacı doğmaz.</para>
    /// </summary>
    public class TimestampSection : ConfigurationSection
    {
        private ConfigurationProperty server;
        private ConfigurationProperty userName;
        private ConfigurationProperty password;

        public TimestampSection()
        {
            // These three attributes have no default, so the getters return whatever the
            // configuration system gives for a missing attribute.
            server = new ConfigurationProperty("server", typeof(string));
            userName = new ConfigurationProperty("username", typeof(string));
            password = new ConfigurationProperty("password", typeof(string));
            
            this.Properties.Add(server);
            this.Properties.Add(userName);
            this.Properties.Add(password);
        }

        /// <summary>
        /// Zaman damgası hizmetini sunan sunucunun adresi.
        /// </summary>
        public string Server
        { get { return (string)base[server]; } }

        /// <summary>
        /// Zaman damgası hizmetine erişim için kullanıcı adı
        /// </summary>
        public string UserName
        { get { return (string)base[userName]; } }

        /// <summary>
        /// Zaman damgası hizmetine erişim için şifre
        /// </summary>
        public string Password
        { get { return (string)base[password]; } }


    }



    /// <summary>
    /// Fiyatlandırma birimlerini tutan elementin ta kendisi. Eski yöntemlerden pek farkı yok ondan dolayı açıklama yapmıyorum
    /// </summary>
    public class UnitElement : ConfigurationElement
    {
        private ConfigurationProperty min;
        private ConfigurationProperty max;
        private ConfigurationProperty value;

        public UnitElement()
        {
            // Min and Max default to 0 when omitted, so a bare unit element covers every count
            // from 0 upward with no upper limit.
            min = new ConfigurationProperty("min", typeof(int), 0);
            max = new ConfigurationProperty("max", typeof(int), 0);
            value = new ConfigurationProperty("value", typeof(decimal));

            Properties.Add(min);
            Properties.Add(max);
            Properties.Add(value);
        }

        /// <summary>
        /// Fiyatlama biriminin başlangıç sınırı
        /// </summary>
        public int Min
        { get { return (int)base[min]; } }

        /// <summary>
        /// Fiyatlama biriminin bitiş sınırı
        /// </summary>
        public int Max
        { get { return (int)base[max]; } }

        public decimal Value
        { get { return (decimal)base[value]; } }
    }

    /// <summary>
    /// UnitElement koleksiyonu
    /// </summary>
    public class UnitElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new UnitElement();
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "unit"; }
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Bands are keyed by Min, so two unit entries with the same Min collide in the
            // collection.
            return ((UnitElement)element).Min;
        }
    }

    /// <summary>
    /// Fiyatlandırma bölümü (config içindeki pricing section)
    /// </summary>
    public class PriceSection : ConfigurationSection
    {
        private ConfigurationProperty units;
        private ConfigurationProperty credits;
        private ConfigurationProperty defaultCredits;

        public PriceSection()
        {
            units = new ConfigurationProperty("units", typeof(UnitElementCollection));
            credits = new ConfigurationProperty("credits", typeof(CreditElementCollection));
            // DefaultCredits defaults to 5 when the attribute is missing; CalculateCost does not
            // read it and uses its own 5 per credit.
            defaultCredits = new ConfigurationProperty("defaultCredits", typeof(int), 5);

            this.Properties.Add(units);
            this.Properties.Add(credits);
            this.Properties.Add(defaultCredits);
        }

        /// <summary>
        /// Fiyatlandırma içindeki birimlerin koleikiyonu (unit)
        /// </summary>
        public UnitElementCollection Units
        { get { return (UnitElementCollection)base[units]; } }

        /// <summary>
        /// Fiyatlandırma içindeki kredilerin koleksiyonu (crediti)
        /// </summary>
        public CreditElementCollection Credits
        { get { return (CreditElementCollection)base[credits]; } }

        /// <summary>
        /// Default kredi miktarı
        /// </summary>
        public int DefaultCredits
        { get { return (int)base[defaultCredits]; } }

        /// <summary>
        /// Geçilen operasyon tipleri içindeki kredilerin değerlerini hesaplar ve tam değer olarak geer.
        /// </summary>
        /// <param name="operation">Birleştirilmiş operasyon tipleri (Signature | Timestamp | Download | CancelBuying)</param>
	    public int CalculateCredits(OperationType operation)
        {
            // Each credit entry is counted when all of its operation bits are inside the requested
            // mask; for example, Signature | Timestamp sums the Signature and Timestamp entries,
            // and None adds nothing and returns 0.
            int totalCredit = 0;
            foreach (CreditElement credit in Credits)
                if ((credit.Operation & operation) == credit.Operation)
                    totalCredit += credit.Value;

            return totalCredit;
        }

        /// <summary>
        /// Gönderilen kredinin sınırları içine düştüğü ilk birimi arar ve kredi miktarını birimin değeriyle çarparak maliyeti hesaplar.
        /// </summary>
        /// <param name="credits">Birim miktarı bulunacak kredi miktarı</param>
        public decimal CalculateCost(int credits)
        {
            // Units are scanned in collection order and the first band that holds the credit count
            // sets the price, so overlapping bands depend on their order.
            decimal cost = decimal.Zero;
            foreach (UnitElement element in Units)
            {
                if (credits >= element.Min)
                {
                    // A Max of zero or below marks an open-ended band, so that band matches every
                    // count from its Min upward.
                    if (element.Max <= 0 || element.Max >= credits)
                    {
                        // Band price is the count times the unit value; for example, 12 credits in
                        // a band valued 4.5 costs 54.
                        cost = (decimal)credits * element.Value;
                        break;
                    }
                }
            }
            // default değeri 5YTL.
            if (cost == decimal.Zero) 
                cost = credits * 5;

            return cost;
        }
    }
}
