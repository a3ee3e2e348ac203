namespace JALLELIX
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	/// <summary>
	/// This structure is used to represent a date relative to an initial date.
	/// </summary>
	[Serializable]
	public sealed class RelativeDate : IConvertible
	{
		/// <summary>
		/// Steps are applied in list order, and each step starts from the previous result, so
		/// reordering them can change the date. Steps exposes this same mutable list.
		/// </summary>
		private List<RelativeDateStep> steps = new List<RelativeDateStep>();

		/// <summary>
		/// Initializes a new instance of the RelativeDate class.
		/// </summary>
		public RelativeDate()
		{ }

		/// <summary>
		/// The collection of date steps.
		/// </summary>
		public IList<RelativeDateStep> Steps
		{
			get
			{
				return this.steps;
			}
		}

		/// <summary>
		/// Adds a date step to collection.
		/// </summary>
		/// <param name="stepCount">The number of steps that will be passed.</param>
		/// <param name="unit">The unit of the step.</param>
		public void Add(int stepCount, TimeUnit unit)
		{
			// Steps added this way get RelativeDateStepType.None.
			this.steps.Add(new RelativeDateStep(stepCount, unit, RelativeDateStepType.None));
		}

		/// <summary>
		/// Adds a date step to collection.
		/// </summary>
		/// <param name="stepCount">The number of steps that will be passed.</param>
		/// <param name="unit">The unit of the step.</param>
		/// <param name="type">The type of the step.</param>
		public void Add(int stepCount, TimeUnit unit, RelativeDateStepType type)
		{
			this.steps.Add(new RelativeDateStep(stepCount, unit, type));
		}

		/// <summary>
		/// Creates a DateTime structure by calculating each step from <see cref="DateTime.Now"/>.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		public DateTime ToDate(IFormatProvider provider)
		{
			// This uses DateTime.Now, the local time, so the result changes from call to call.
			// IConvertible.ToDateTime and ToType(DateTime) also go through here.
			return this.ToDate(DateTime.Now, provider);
		}

		/// <summary>
		/// Creates a DateTime structure which is calculated by the steps represented by this structure, 
		/// starting from <paramref name="initialDate"/> with the <see cref="CultureInfo.CurrentCulture"/>.
		/// </summary>
		/// <param name="initialDate">The initial date to start calculation from.</param>
		/// <returns>A resultant date instance calculated after applying the steps from initial date.</returns>
		public DateTime ToDate(DateTime initialDate)
		{
			// Steps are applied with the current culture of the calling thread.
			return this.ToDate(initialDate, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Creates a DateTime structure which is calculated by the steps represented by this structure, 
		/// starting from <paramref name="initialDate"/> with the <paramref name="provider"/>.
		/// </summary>
		/// <param name="initialDate">The initial date to start calculation from.</param>
		/// <param name="provider">The provider that provides culture specific formatting.</param>
		/// <returns>A resultant date instance calculated after applying the steps from initial date.</returns>
		public DateTime ToDate(DateTime initialDate, IFormatProvider provider)
		{
			// For steps A then B, the result is B.Add(A.Add(initialDate)). With no steps,
			// initialDate is returned unchanged.
			foreach (RelativeDateStep step in this.steps)
			{
				initialDate = step.Add(initialDate, provider);
			}

			return initialDate;
		}

		/// <summary>
		/// Converts the structure to it's string representation with the <see cref="CultureInfo.CurrentCulture"/>.
		/// </summary>
		/// <returns>The string representation.</returns>
		public override string ToString()
		{
			return this.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Converts the structure to it's string representation with the specified <paramref name="provider"/>.
		/// </summary>
		/// <param name="provider">The provider that provides culture specific formatting.</param>
		/// <returns>The string representation.</returns>
		public string ToString(IFormatProvider provider)
		{
			// The comma separator must match Parse. Three steps give "s1,s2,s3", and no steps give
			// an empty string. A step text that contains a comma would be split into two entries
			// on Parse.
			string result = "";

			for (int i = 0; i < this.steps.Count; i++)
			{
				result += this.steps[i].ToString(provider);

				if (i != this.steps.Count - 1)
				{
					result += ",";
				}
			}

			return result;
		}

		/// <summary>
		/// Creates a <see cref="RelativeDate"/> instance from a string representation.
		/// The current culture will be used during parsing.
		/// </summary>
		/// <param name="value">The value to parse.</param>
		/// <returns></returns>
		public static RelativeDate Parse(string value)
		{
			return RelativeDate.Parse(value, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Creates a <see cref="RelativeDate"/> instance from a string representation. 
		/// The specified <see cref="IFormatProvider"/> will be used during parsing.
		/// </summary>
		/// <param name="value">The value to parse.</param>
		/// <param name="provider">The provider that provides culture specific formatting.</param>
		/// <returns></returns>
		public static RelativeDate Parse(string value, IFormatProvider provider)
		{
			// Only null throws. An empty string gives a date with no steps, which resolves to the
			// start date.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			RelativeDate result = new RelativeDate();

			//split with , since that is how ToString method originally joins the steps.
			foreach (string tmp in value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// RemoveEmptyEntries skips empty pieces, so ",a,,b," yields two steps. Pieces are
				// not trimmed before RelativeDateStep.Parse.
				result.steps.Add(RelativeDateStep.Parse(tmp, provider));
			}

			return result;
		}

		#region IConvertible Members

		/// <summary>
		/// Returns the type code for the string data-type.
		/// </summary>
		/// <returns></returns>
		TypeCode IConvertible.GetTypeCode()
		{
			// Reported as String because text is the form this type converts to and from. Only
			// string and DateTime conversions succeed; all others throw NotSupportedException.
			return TypeCode.String;
		}

		/// <summary>
		/// Denies the  conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		bool IConvertible.ToBoolean(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>		
		/// <returns></returns>
		byte IConvertible.ToByte(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		char IConvertible.ToChar(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Calls <see cref="RelativeDate.ToDate(IFormatProvider)"/>.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		DateTime IConvertible.ToDateTime(IFormatProvider provider)
		{
			return this.ToDate(provider);
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		decimal IConvertible.ToDecimal(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		double IConvertible.ToDouble(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		short IConvertible.ToInt16(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		int IConvertible.ToInt32(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		long IConvertible.ToInt64(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		float IConvertible.ToSingle(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Converts the RelativeDate to string.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		string IConvertible.ToString(IFormatProvider provider)
		{
			return this.ToString(provider);
		}

		/// <summary>
		/// Converts the implementer to the specified type's value.
		/// Two type conversion is supported; <see cref="DateTime"/> and <see cref="String"/>.
		/// </summary>
		/// <param name="conversionType">The type to convert.</param>
		/// <param name="provider">The provider.</param>
		/// <returns>A value according to specified type.</returns>
		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			// Only an exact type match works, so asking for object or any other type throws.
			if (conversionType == typeof(String))
			{
				return this.ToString(provider);
			}
			else if (conversionType == typeof(DateTime))
			{
				return this.ToDate(provider);
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Denies the conversion.
		/// </summary>
		/// <param name="provider">The provider.</param>
		/// <returns></returns>
		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
