/*
 * Serializable holder for the card details and credit amount of a purchase, carrying no entity
 * attributes. It also exposes a shared static array of six-digit card-number prefixes tied to an
 * additional discount, which the class itself never reads.
 */
using System;
using System.Collections.Generic;

namespace JALLELIX.Evnotia
{
    /// <summary>
    /// Keeps the card information used
    /// to buy credits.
    /// </summary>
    [Serializable]
    public class CreditCard
    {
        private string number;
        public string Number
        {
            get { return number; }
            set { number = value; }
        }
        private string cvc;
        public string CVC
        {
            get { return cvc; }
            set { cvc = value; }
        }
        /// <summary>
        /// Expiry month and year are kept as strings, so no range or format check happens here;
        /// they hold whatever form the caller sets.
        /// </summary>
        private string expiredMonth;
        public string ExpiredMonth
        {
            get { return expiredMonth; }
            set { expiredMonth = value; }
        }
        private string expiredYear;
        public string ExpiredYear
        {
            get { return expiredYear; }
            set { expiredYear = value; }
        }
        /// <summary>
        /// Number of credits to buy with this card; any int, including zero or a negative number,
        /// is accepted as given.
        /// </summary>
        private int credits;
        public int Credits
        {
            get { return credits; }
            set { credits = value; }
        }

        /// <summary>
        /// List of the first 6 digits of cards that get an additional 20% discount
        /// </summary>
        public static string[] Additional20PercentCards = new string[] { "540037", "547302", "553130", "558699", "552608", "552609", "553056", "547244", "558451", "547287", "552879", "553058", "547800", "558399", "552645", "552659", "552660", "558295", "558593", "547680", "510118", "510119", "558514", "556030", "556031", "556033", "556034", "556665", "558633", "558348", "540025", "547765", "558340", "553090", "552547", "547311", "547564", "547799", "552529", "547234" };
    }
}
