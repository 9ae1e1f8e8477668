/*
 * Models a period as two bounds, begin inclusive and end exclusive, over any wrapper T that
 * supplies comparison, granule arithmetic, scale and parsing; V is the wrapped public type. A null
 * period is marked by _isNull and carries default bounds from new T(). Most operations check for
 * null first and return false or another null period. Constructors enforce begin < end. The set
 * operations LeftDiff, RightDiff, Normalize and Intersect give results at the larger scale of the
 * two inputs. Text and XML conversion rely on PeriodUtility to split the bounds and on T's own
 * parse methods.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.Resources;
using System.Xml;

namespace Teradata.Client.Provider
{
	[Serializable]
	internal struct PeriodInternals<T, V> where T: IDateAndTimeWrapper<T, V>, IDateAndTimeOperators ,new()
	{
		public PeriodInternals(T begin, T end)
			: this(begin, end, false)
		{
		}
		
		/// <summary>
		/// The bounds of a null period are not validated, which is why callers pass new T() twice.
		/// The period's scale is taken from the begin bound only, and the end bound's scale is not
		/// checked against it.
		/// </summary>
		public PeriodInternals(T begin, T end, bool isNull)
		{
			_isNull = isNull;
			_begin  = begin;
			_end    = end;
			
			if (!isNull)
				AssertIsValidPeriod(begin, end);
			
			_initialized = true;
			_scale = _begin.Scale;
		}
		
		/// <summary>
		/// The order of the bounds is checked before the scales are. Each bound below the requested
		/// scale is raised through AdjustScale, while a bound above it throws. For example, bounds
		/// at scales 2 and 6 with a requested scale of 6 leave the end as it is and raise the begin
		/// to 6.
		/// </summary>
		public PeriodInternals(T begin, T end, byte scale)
		{ 
			AssertIsValidPeriod(begin, end);
			
			if (scale < 0 || scale > 6)
				throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdPeriodInvalidScale")));
			
			_isNull = false;
			_begin  = VerifyScaleOfBound(begin, scale, "beginning bound");
			_end    = VerifyScaleOfBound(end, scale, "ending bound");
			_initialized = true;
			_scale = scale;

		}
		
		public T Begin
		{
			get { 
				return _begin; 
			}
		}
		
		public T End
		{
			get { 
				return _end; 
			}
		}

		/// <summary>
		/// The end is exclusive, so the last instant actually covered is one granule before it, at
		/// the end bound's own scale.
		/// </summary>
		public T Last
		{
            get
            {
                T x = _end.MinusOneGranule();
                return (x);
            }
		}
		
		public bool IsNull
		{
			get { 
				return _isNull; 
			}
		}

		public byte Scale
		{
			get { 
				return _scale; 
			}
		}

		public bool Initialized
		{
			get{ 
				return _initialized; 
			}
		}

		/// <summary>
		/// A point meets the period if it equals the end, or lies exactly one granule before the
		/// begin. If the point is the type's maximum value, only the end match counts. The
		/// one-granule-before test is skipped when begin is the minimum value, because subtracting
		/// a granule from it could not be represented.
		/// </summary>
		private bool DetermineIfMeets(T value, TimeSpan oneTimeGranule)
		{
			if (value.IsMaxValue)
			{
				if (End.CompareTo(value) == 0)
					return true;
				else
					return false;
			}
			else if (_end.CompareTo(value) == 0 || (!_begin.IsMinValue && value.CompareTo(_begin.Subtract(oneTimeGranule)) == 0))
				return true;

			return false;
		}

		public string ToString(String format)
		{
            // A null or empty format means 'G'. Only the first character is examined, so "Long"
            // behaves like 'L'.
            char formatChar = string.IsNullOrEmpty(format) ? 'G' : format[0];

            switch (formatChar)
            {
                case 'G':
                case 'l':
                case 'L':
                    break;
                default:
                    throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdNumericsInvalidFormatSpecifier")));
            }

            // The format specifier is checked before the null test, so an invalid specifier throws
            // even for a null period.
            if (_isNull)
            {
                return StringTable.Instance.GetString("TdNumerics_NULL_String");
            }
			
			// 'L' and 'l' wrap the pair as a PERIOD literal. Both bounds are always rendered with
			// the 'G' format and no provider.
			if (formatChar == 'L' || formatChar == 'l')
		        return String.Format(CultureInfo.InvariantCulture, "PERIOD'({0}, {1})'", _begin.ToString("G", null),	_end.ToString("G", null));
		    
			return String.Format(CultureInfo.InvariantCulture, "({0}, {1})", _begin.ToString("G", null), _end.ToString("G", null));
		}
		
		public override Int32 GetHashCode()
		{
			// Returns 0 for a null period. Otherwise the hash codes of the two wrapped bound
			// values are combined with XOR.
			if (IsNull)
				return 0;

			return _end.Value.GetHashCode() ^ _begin.Value.GetHashCode();
		}
					
		public TimeSpan IntervalTimeSpan()
		{
		    // Uses the Subtract overload that takes V, so begin is unwrapped through Value. There
		    // is no null check here.
		    return _end.Subtract(_begin.Value);
		}

        public Boolean Equals(PeriodInternals<T, V> value)
		{
			// Because this goes through CompareTo, two null periods count as equal. The ordering
			// operators below instead return false whenever either side is null.
			return this.CompareTo(value)==0;
		}

		public bool GreaterThan(PeriodInternals<T, V> value)
		{
			return (!_isNull && ! value._isNull  && 1 == CompareTo(value));
		}

		public bool GreaterThanOrEqual(PeriodInternals<T, V> value)
		{
			if (_isNull || value._isNull)
				return false;
			
			int result = CompareTo(value);
			return  (1 == result || 0 == result);  
		}

		public bool LessThan(PeriodInternals<T, V> value)
		{
			return (!_isNull && ! value._isNull  && -1 == CompareTo(value));			
		}

		public bool LessThanOrEqual(PeriodInternals<T, V> value)
		{
			if (_isNull || value._isNull)
				return false;
			
			int result = CompareTo(value);
			
			return (-1 == result || 0 == result);
		}

		/// <summary>
		/// Nulls sort first, then periods are ordered by begin, then by end. For example, (1, 5)
		/// against (1, 7) gives -1, (2, 3) against (1, 9) gives 1, and null against any non-null
		/// period gives -1.
		/// </summary>
		public int CompareTo(PeriodInternals<T, V> value)
		{
			if (IsNull && value.IsNull)
				return 0;

			if (IsNull)
				return -1;
			
			if (value.IsNull)
				return 1;
				
			if (0 > _begin.CompareTo(value._begin) || (_begin.CompareTo(value._begin) == 0 && 0 > _end.CompareTo(value._end)))
				return -1;
			else if ((_end.CompareTo(value._end) == 0 && _begin.CompareTo(value._begin) == 0))
				return 0;
			else
				return 1;
		}

		/// <summary>
		/// Shifts both bounds and rebuilds the period through the two-argument constructor, so the
		/// order is rechecked and the scale comes from the shifted begin. Overflow and out-of-range
		/// failures are rethrown as TdPeriodInvalidPeriod.
		/// </summary>
		public PeriodInternals<T, V> Add(TimeSpan ts)
		{   
			try
			{
				return new PeriodInternals<T, V>(_begin.Add(ts), _end.Add(ts));
			}
			catch (OverflowException oflExcep)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdPeriodInvalidPeriod"), oflExcep));
			}
			catch (ArgumentOutOfRangeException aor)
			{
				throw UtlTrace.TraceException(new TdException(aor, "TdPeriodInvalidPeriod"));
			}
		}

		/// <summary>
		/// The begin bound always moves. The end moves only when it is not the UntilChanged marker,
		/// so an open-ended period keeps its marker end.
		/// </summary>
		public PeriodInternals<T, V> AddUntilChanged(TimeSpan ts)
		{
           
            try
            {
                T newBegin = Begin.Add(ts);
                T newEnd;

                if (!_end.IsUntilChanged)
                    newEnd = _end.Add(ts);
                else newEnd = _end;

                return new PeriodInternals<T, V>(newBegin, newEnd);
            }
            catch (OverflowException oflExcep)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdPeriodInvalidPeriod"), oflExcep));
            }
            catch (ArgumentOutOfRangeException aor)
            {
                throw UtlTrace.TraceException(new TdException(aor, "TdPeriodInvalidPeriod"));
            }
		}

		public PeriodInternals<T, V> Subtract(TimeSpan ts)
		{
			try
			{
				return new PeriodInternals<T, V>(_begin.Subtract(ts), _end.Subtract(ts));			
			}
			catch (OverflowException oflExcep)
			{
				throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdPeriodInvalidPeriod"), oflExcep));
			}
			catch (ArgumentOutOfRangeException aor)
			{
				throw UtlTrace.TraceException(new TdException(aor, "TdPeriodInvalidPeriod"));
			}			
		}

        public PeriodInternals<T, V> SubtractUntilChanged(TimeSpan ts)
        {
            try
            {
                T newBegin = _begin.Subtract(ts);
                T newEnd;

                if (!_end.IsUntilChanged)
                    newEnd = _end.Subtract(ts);
                else newEnd = _end;

                return new PeriodInternals<T, V>(newBegin, newEnd);
            }
            catch (OverflowException oflExcep)
            {
                throw UtlTrace.TraceException(new OverflowException(StringTable.Instance.GetString("TdPeriodInvalidPeriod"), oflExcep));
            }
            catch (ArgumentOutOfRangeException aor)
            {
                throw UtlTrace.TraceException(new TdException(aor, "TdPeriodInvalidPeriod"));
            }
        }

		/// <summary>
		/// Returns the part of this period before value starts. For example, (1, 8) with value (4,
		/// 9) gives (1, 4). If this period does not start first, or ends at or before value's
		/// begin, the result is a null period.
		/// </summary>
		public PeriodInternals<T, V> LeftDiff(PeriodInternals<T, V> value)
		{
			if (IsNull || value.IsNull)
				return new PeriodInternals<T, V>(new T(), new T(), true);

			byte maxScale = Math.Max(_scale, value._scale);
			
			// Two conditions must be met.
			// 1. Begin is < value.Begin
			// 2. End is > value.begin
			if (_begin.CompareTo(value._begin) == -1 && _end.CompareTo(value._begin) == 1)
					return new PeriodInternals<T, V>(_begin, value._begin, maxScale);
			else
					return new PeriodInternals<T, V>(new T(), new T(), true);
		}

		/// <summary>
		/// Returns the stretch from this period's end to value's end when this end falls strictly
		/// inside value. For example, (3, 6) with value (4, 9) gives (6, 9). In any other case the
		/// result is a null period.
		/// </summary>
		public PeriodInternals<T, V> RightDiff(PeriodInternals<T, V> value)
		{
			if (IsNull || value.IsNull)
				return new PeriodInternals<T, V>(new T(), new T(), true);
			
			byte maxScale = Math.Max(Scale, value.Scale);

			// Two conditions must be met.
			// 1. End is < value.End
			// 2. End is > value.Begin
			if (_end.CompareTo(value._end) == -1 && _end.CompareTo(value._begin) == 1)
					return new PeriodInternals<T, V>(_end, value._end, maxScale);
			else
					return new PeriodInternals<T, V>(new T(), new T(), true);
		}
		
		/// <summary>
		/// Merges two periods that overlap or touch into one, giving a null period when they are
		/// disjoint. The cases are tested in order: disjoint, meeting, equal, one containing the
		/// other, then partial overlap.
		/// </summary>
		public PeriodInternals<T, V> Normalize(PeriodInternals<T, V> value)
		{
			if (IsNull || value.IsNull)
				return new PeriodInternals<T, V>(new T(), new T(), true);

			byte maxScale = Math.Max(_scale, value._scale);

			if (_end.CompareTo(value._begin) == -1 || value._end.CompareTo(_begin) == -1)
				return new PeriodInternals<T, V>(new T(), new T(), true);
			
			// The periods touch end to begin. For example, (1, 5) and (5, 8) give (1, 8).
			if (_end.CompareTo(value._begin) == 0 || value._end.CompareTo(_begin) == 0) 
				if (_begin.CompareTo(value._begin) != 1)
                    return new PeriodInternals<T, V>(_begin, value._end, maxScale);
                else
                    return new PeriodInternals<T, V>(value._begin, _end, maxScale);

			if (_begin.CompareTo(value._begin) == 0 && _end.CompareTo(value._end) == 0) 
				if (_scale != maxScale)
                    return new PeriodInternals<T, V>(_begin, _end, maxScale);
                else return (this); 
			
			// When one period contains the other, the container is returned as is if its scale
			// already equals maxScale. Otherwise it is rebuilt at that scale.
			if (_begin.CompareTo(value._begin) <= 0 && _end.CompareTo(value._end) == 1)
				if (_scale != maxScale)
					return new PeriodInternals<T, V>(_begin, _end, maxScale);
				else
					return (this);

			if (value._begin.CompareTo(_begin) <= 0 && value._end.CompareTo(_end) == 1)
				if (value._scale != maxScale)
					return new PeriodInternals<T, V>(value._begin, value._end, maxScale);
				else
					return (value);
			
			// This is the partial-overlap case: the span runs from the earlier begin to the later
			// end, so (1, 5) and (3, 8) give (1, 8).
			if (_begin.CompareTo(value._begin) == -1)
				return new PeriodInternals<T, V>(_begin, value._end, maxScale);
			else
				return new PeriodInternals<T, V>(value._begin, _end, maxScale);
		}
		
		public bool Precedes(PeriodInternals<T, V> value)
		{
			if (IsNull || value.IsNull)
				return false;

			// Because the end is exclusive, a period whose end equals value's begin still precedes
			// it.
			if (_end.CompareTo(value._begin) <= 0)
				return true;
			else
				return false;
		}

		public bool Precedes(T value)
		{
			if (IsNull || value.IsNull)
				return false;

			if (_end.CompareTo(value) <= 0)
				return true;
			else
				return false;
		}
		
		public bool Succeeds(PeriodInternals<T, V> value)
		{
			if (IsNull || value.IsNull)
				return false;

			if (_begin.CompareTo(value._end) >= 0)
				return true;
			else
				return false;
		}

		public bool Succeeds(T value)
		{
			if (IsNull || value.IsNull)
				return false;

			// The test is strict because a point equal to begin lies inside the period, as
			// Contains treats it.
			if (_begin.CompareTo(value) > 0)
				return true;
			else
				return false;
		}

		public bool Meets(T value, TimeSpan oneTimeGranule)
		{
			if (IsNull || value.IsNull)
				return false;
			return DetermineIfMeets(value, oneTimeGranule);
		}

		public bool Meets(T value)
		{
			if (IsNull || value.IsNull)
				return false;
			
			// The granule comes from this period's own scale, not from the point's scale.
			TimeSpan oneTimeGranule = PeriodUtility.ONE_TIME_GRANULE[Scale];

            return DetermineIfMeets(value, oneTimeGranule);
		}

		public bool MeetsForTime(T value)
		{
			if (IsNull || value.IsNull)
				return false;
		
			// Same test as DetermineIfMeets, but without the special cases for the maximum and
			// minimum values.
			if (_end.CompareTo(value) == 0 || (value.CompareTo(_begin.Subtract(PeriodUtility.ONE_TIME_GRANULE[_scale])) == 0))
				return true;
			else
				return false;        
		}

		public bool Meets(PeriodInternals<T, V> value)
		{
			if (IsNull || value.IsNull)
				return false;
			
			// The two periods meet if either one's end equals the other's begin, in either order.
			if (_end.CompareTo(value._begin) == 0 || _begin.CompareTo(value._end) == 0)
				return true;
			else
				return false;
		}

		public bool Contains(T value)
		{
			if (IsNull || value.IsNull)
				return false;
			
			// This makes the interval half-open: begin is included and end is excluded. For
			// example, (1, 5) contains 1 and 4 but not 5.
			if (_end.CompareTo(value) == 1 && _begin.CompareTo(value) <= 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns the overlap of the two periods. Full containment returns the inner period,
		/// rescaled if needed. A partial overlap takes the later begin and the earlier end, at the
		/// larger of those two bounds' scales; for example, (1, 5) and (3, 8) give (3, 5). Periods
		/// that do not overlap give a null period.
		/// </summary>
		public PeriodInternals<T, V> Intersect(PeriodInternals<T, V> value)
		{
			if (IsNull || value.IsNull)
				return new PeriodInternals<T, V>(new T(), new T(), true);

			byte maxScale = Math.Max(_scale, value._scale);
			
			if (_end.CompareTo(value._end) >= 0 && _begin.CompareTo(value._begin) <= 0)
			{
				if (value._scale != maxScale)
					return new PeriodInternals<T, V>(value._begin, value._end, maxScale);
				else
					return (value); 
			}
			else
				if (value._end.CompareTo(_end) >= 0 && value._begin.CompareTo(_begin) <= 0)
				{
					if (_scale != maxScale)
						return new PeriodInternals<T, V>(_begin, _end, maxScale);
					else
						return (this); 
				}
				else
					if (_end.CompareTo(value._begin) == 1 && _begin.CompareTo(value._begin) <= 0)
						return new PeriodInternals<T, V>(value._begin, _end, Math.Max(value._begin.Scale, _end.Scale));
					else
						if (value._end.CompareTo(_begin) == 1 && value._begin.CompareTo(_begin) <= 0)
							return new PeriodInternals<T, V>(_begin, value._end, Math.Max(_begin.Scale, value._end.Scale));
						else 
							return new PeriodInternals<T, V>(new T(), new T(), true);
		}

		public static T VerifyScaleOfBound(T value, byte scale, string position)
		{
			// A bound below the target scale is raised. A bound above it would lose precision, so
			// it throws, naming the bound by position.
			if (scale == value.Scale)
				return value;
			else
				if (scale > value.Scale)
					return value.AdjustScale(scale);
				else
					throw UtlTrace.TraceException(new TdException("TdPeriodInvalidInitialScale", position));
		}

        public static PeriodInternals<T, V> Parse(String value, IFormatProvider provider, String periodType)
        {
            String parsedBegin;
            String parsedEnd;
            bool isNull;

            // PeriodUtility splits the text into its two bound strings and reports a null literal.
            // Both bounds are then parsed by T and raised to the larger of their two scales.
            if (PeriodUtility.ParseForBounds(value, out parsedBegin, out parsedEnd, out isNull) == false)
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", periodType)));

            if (isNull)
                return new PeriodInternals<T, V>(new T(), new T(), true);

            try
            {
                T newBegin = (new T()).Parse(parsedBegin, provider);
                T newEnd = (new T()).Parse(parsedEnd, provider);

                return new PeriodInternals<T, V>(newBegin, newEnd, Math.Max(newBegin.Scale, newEnd.Scale));
            }
            catch (FormatException fe)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", periodType), fe));
            }
            catch (ArgumentOutOfRangeException aorEx)
            {
                throw UtlTrace.TraceException(new FormatException(StringTable.Instance.GetString("TdDateAndTimeBadStringFormat", periodType), aorEx));
            }
        }

        public static bool TryParse(String value, IFormatProvider provider, out PeriodInternals<T, V> result)
        {
            // result starts as a null period and is only replaced on success paths, so every false
            // return leaves it null. Any exception, including one from the constructor, is
            // swallowed and turned into false.
            result = new PeriodInternals<T, V>(new T(), new T(), true);

            if (string.IsNullOrEmpty(value))
                return false;

            try
            {
                String parsedBegin;
                String parsedEnd;
                bool isNull;

                if (!PeriodUtility.ParseForBounds(value, out parsedBegin, out parsedEnd, out isNull))
                    return false;

                if (isNull)
                {
                    result = new PeriodInternals<T, V>(new T(), new T(), true);
                    return true;
                }
                    
                T newBegin;
                T newEnd;

                if (!(new T()).TryParse(parsedBegin, provider, out newBegin))
                    return false;

                if (!(new T()).TryParse(parsedEnd, provider, out newEnd))
                    return false;

                result = new PeriodInternals<T, V>(newBegin, newEnd, Math.Max(newBegin.Scale, newEnd.Scale));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }



		public static PeriodInternals<T, V> ReadXml(XmlReader reader, CreatePeriodTypeMethod<T, V> method)
		{
			// When the element carries xsi:nil set to true, it is consumed and a null period is
			// returned.
			string attrrib = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");

			if (!String.IsNullOrEmpty(attrrib) && System.Xml.XmlConvert.ToBoolean(attrrib))
			{
				reader.ReadElementString();
                return new PeriodInternals<T, V>(new T(), new T(), true);
			}
			
			// Steps past the start tag, reads BeginBound then EndBound in that order, and steps
			// past the end tag. The caller's method then builds the period from the two strings.
			reader.Read();
			string begin = reader.ReadElementString("BeginBound");
			string end = reader.ReadElementString("EndBound");
			reader.Read();

			return method.Invoke(begin, end);

		}
        
		/// <summary>
		/// This mirrors ReadXml. A null period writes only the xsi:nil attribute; otherwise
		/// BeginBound must come before EndBound, because that is the order ReadXml reads them in.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
		    if (IsNull)
		    {
		        writer.WriteAttributeString("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
		        return;
		    }

		    writer.WriteStartElement("BeginBound");
		    writer.WriteString(_begin.ToStringXml());
		    writer.WriteEndElement();
		    writer.WriteStartElement("EndBound");
		    writer.WriteString(_end.ToStringXml());
		    writer.WriteEndElement();	
		}

		public void AssertPeriodIsNotNull()
		{
			if (IsNull)
				throw UtlTrace.TraceException(new TdException("TdPeriodIsNull"));
		}

        public static void AssertIsValidPeriod(T begin, T end)
        {
            // Equal bounds are rejected too, so a zero-length period can never be built.
            if (begin.CompareTo(end) >= 0)
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(StringTable.Instance.GetString("TdPeriodInvalidPeriod")));
        }

		private T _begin;
		private T _end;
		private Boolean _isNull;
		/// <summary>
		/// This is the period's scale as fixed at construction; the bounds may carry different
		/// scales.
		/// </summary>
		private byte _scale;
		private Boolean _initialized;
	}
}
