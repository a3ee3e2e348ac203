namespace JALLELIX
{
    /// <summary>Provides information about criterias which can be used to filter a query.</summary>
    public interface ICriteriaInfoProvider
    {
        /// <summary>Gets an array of available criterias.</summary>
        /// <returns>Available criterias</returns>
        CriteriaInfo[] GetCriteriaInfo();
    }
}
