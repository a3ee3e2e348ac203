namespace JALLELIX
{
    /// <summary>Specifies whether the definition is related to the beginning of endo of a  <see cref="T:JALLELIX.RelativeDateStep" /></summary>
    /// <seealso cref="T:JALLELIX.RelativeDateStep" />
    /// <seealso cref="T:JALLELIX.RelativeDateStepType" />
    public enum RelativeDateStepType
    {
        /// <summary>None</summary>
        None = 0,
        /// <summary>Beginning of a RelativeDateStep</summary>
        Beginning = 1,
        /// <summary>End of a RelativeDateStep</summary>
        End = 2
    };
}
