using System;
using Teradata.Client.Provider;

namespace TdParallelTransportApi
{
	/// <summary>Encapsulates attributes of a Teradata column.</summary>
	public class TdColumn
	{
		private string m_ColumnName;
		private TdType m_DataType;
		private int m_Length;
		private int m_Precision;
		private int m_Scale;
		/// <summary>
		/// Size is set only by InitializeType. A constructor that returns without throwing always
		/// leaves it positive for a positive length or precision.
		/// </summary>
		private int m_Size;
		/// <summary>
		/// Mapped is not set by any constructor, so it starts as false until a caller assigns it.
		/// </summary>
		private bool m_mapped;
		/// <summary>
		/// DefaultValue is not set by any constructor, so it starts as null until a caller assigns
		/// it.
		/// </summary>
		private string m_defaultValue;
		
		/// <summary>Instantiates a TdColumn object for a character type column specification.</summary>
		/// <param name="columnName">The name associated with the column.</param>
		/// <param name="dataType">The The Teradata data type associated with the column.</param>
		/// <param name="length">The length (in bytes) associated with the column.</param>
		/// <exception cref="ArgumentException">An unsupported data type value was specified.</exception>
		public TdColumn(string columnName, TdType dataType, int length)
		{
            m_ColumnName = columnName;
            m_DataType = dataType;
            m_Length = length;
            m_Precision = 0;
            m_Scale = 0;
			
			// This must run after the fields are assigned, because the length overload computes
			// the size from m_Length rather than from its parameter.
			InitializeType(dataType, length);
		}
		
		/// <summary>Instantiates a TdColumn object for a numeric type column specification.</summary>
		/// <param name="columnName">The name associated with the column.</param>
		/// <param name="dataType">The The Teradata data type associated with the column.</param>
		/// <param name="precision">The precision associated with the column.</param>
		/// <param name="scale">The scale associated with the column.</param>
		/// <exception cref="ArgumentException">An unsupported dat type value was specified.</exception>
		public TdColumn(string columnName, TdType dataType, int precision, int scale)
		{
            m_ColumnName = columnName;
            m_DataType = dataType;
            // Numeric columns have no length; Length stays 0 and Size comes from precision.
            m_Length = 0;
            m_Precision = precision;
            m_Scale = scale;
			
			InitializeType(dataType, precision, scale);
		}
		
		/// <summary>Instantiates a TdColumn object for a non-character and non-numeric type column specification.</summary>
		/// <param name="columnName">The name associated with the column.</param>
		/// <param name="dataType">The Teradata data type associated with the column.</param>
		/// <exception cref="ArgumentException">An unsupported dat type value was specified.</exception>
		public TdColumn(string columnName, TdType dataType)
		{
            m_ColumnName = columnName;
            m_DataType = dataType;
            // Length starts at 0 here, and InitializeType overrides it only for Byte.
            m_Length = 0;
            m_Precision = 0;
            m_Scale = 0;
			
			InitializeType(dataType);
		}

        /// <summary>Gets the name associated with the column.</summary>
		public string ColumnName
		{
			get { return (m_ColumnName); }
		}

        /// <summary>Gets the Teradata data type associated with the column.</summary>
		public TdType DataType
		{
			get { return (m_DataType); }
		}
		
		/// <summary>Gets the length (in bytes) associated with the column.</summary>
		public int Length
		{
			get { return (m_Length); }
		}
		
		/// <summary>Gets the Precision associated with the column.</summary>
		public int Precision
		{
			get { return (m_Precision); }
		}
		
		/// <summary>Gets the Scale associated with the column.</summary>
		public int Scale
		{
			get { return (m_Scale); }
		}
		
		/// <summary>Gets the size (in bytes) required to store data for the column.</summary>
		public int Size
		{
			get { return (m_Size); }
		}

		/// <summary>Gets/sets whether the column is mapped to a Mainframe data type.</summary>
        public bool Mapped
        {
        	get { return(m_mapped); }
        	set { m_mapped = value; }
        }
        
		/// <summary>Gets/sets the default value for the column (used for NULL checking purposes).</summary>
        public string DefaultValue
        {
        	get { return(m_defaultValue); }
        	set { m_defaultValue = value; }
        }
        
		/// <summary>Returns the Teradata Client Provider DataType for a Teradata data type.</summary>
		/// <param name="type">The Teradata data type.</param>
		/// <returns>The equivalent Teradata Client Provider DataType.</returns>
		public static TD_DataType GetTdDataType(TdType type)
		{
			TD_DataType	returnVal;
			
			switch (type)
			{
				case TdType.BigInt:
				{
					returnVal = TD_DataType.BigInt;
					break;
				}
				
				case TdType.Byte:
				{
					returnVal = TD_DataType.Byte;
					break;
				}
				
				case TdType.ByteInt:
				{
					returnVal = TD_DataType.ByteInt;
					break;
				}
				
				case TdType.Char:
				{
					returnVal = TD_DataType.Char;
					break;
				}
				
				case TdType.Date:
				{
					// Date maps to the provider's DateTime type.
					returnVal = TD_DataType.DateTime;
					break;
				}
				
				case TdType.Decimal:
				{
					returnVal = TD_DataType.Decimal;
					break;
				}
				
				case TdType.Double:
				{
					// Double maps to the provider's Float type.
					returnVal = TD_DataType.Float;
					break;
				}
				
				case TdType.Integer:
				{
					returnVal = TD_DataType.Integer;
					break;
				}
				
				case TdType.SmallInt:
				{
					returnVal = TD_DataType.SmallInt;
					break;
				}
				
				case TdType.VarByte:
				{
					returnVal = TD_DataType.VarByte;
					break;
				}
				
				case TdType.VarChar:
				{
					returnVal = TD_DataType.VarChar;
					break;
				}
				
				default:
				{
					// Types with no provider counterpart, such as Number, map to NotSet instead of
					// throwing. Callers must check for NotSet.
					returnVal = TD_DataType.NotSet;
					break;
				}
			}
			
			return(returnVal);
		}
		
		/// <summary>Uses the specified Teradata data type and numeric attributes to initialize the TdColumn.</summary>
		/// <param name="dataType">The The Teradata data type associated with the column.</param>
		/// <param name="precision">The precision associated with the column.</param>
		/// <param name="scale">The scale associated with the column.</param>
		/// <exception cref="ArgumentOutOfRangeException">An invalid precisions or scale value was specified.</exception>
		/// <exception cref="ArgumentException">An unsupported data type value was specified.</exception>
		private void InitializeType(TdType dataType, int precision, int scale)
		{
			// The precision and scale checks run before the type switch. So a non-Decimal type
			// given precision 0 reports "precision", not "dataType".
			if (precision < 1)
            {
            	throw (new ArgumentOutOfRangeException("precision"));
            }

            // Scale may equal precision (all digits fractional) and may be 0.
            if (scale > precision)
            {
            	throw (new ArgumentOutOfRangeException("scale"));
            }

			switch (dataType)
			{
				case TdType.Decimal:
				{
					// Decimal storage grows in steps with precision: 1-2 digits take 1 byte, 3-4
					// take 2, 5-9 take 4, 10-18 take 8, and 19-38 take 16. For example, precision
					// 12 gives 8 bytes. Anything above 38 is rejected.
					if (precision <= 2)
					{
                        m_Size = 1;
					}
					else if (precision <= 4)
					{
                        m_Size = 2;
					}
					else if (precision <= 9)
					{
                        m_Size = 4;
					}
					else if (precision <= 18)
					{
                        m_Size = 8;
					}
					else if (precision <= 38)
					{
                        m_Size = 16;
					}
					else
					{
						throw (new ArgumentOutOfRangeException("precision"));
					}
					
					break;
				}
				
				case TdType.BigInt:
				case TdType.Byte:
				case TdType.ByteInt:
				case TdType.Char:
				case TdType.Date:
				case TdType.Double:
				case TdType.Integer:
				case TdType.SmallInt:
				case TdType.VarByte:
				case TdType.VarChar:
				{
					// Only Decimal accepts precision and scale; every other known type is rejected
					// here.
					throw (new ArgumentException("The Specified Type Does Not Support Scale and Precision", "dataType"));
				}
				
				default:
				{
					throw (new ArgumentException("The Specified Type Is Not Supported", "dataType"));
				}
			}
		}

		/// <summary>Uses the specified Teradata data type and length to initialize the TdColumn.</summary>
		/// <param name="dataType">The The Teradata data type associated with the column.</param>
		/// <param name="length">The length (in bytes) associated with the column.</param>
		/// <exception cref="ArgumentException">An unsupported data type value was specified.</exception>
		private void InitializeType(TdType dataType, int length)
		{
			switch (dataType)
			{
				case TdType.Char:
				case TdType.VarChar:
				{
					// Character columns reserve two bytes per unit of length. For example, a
					// VarChar of length 50 gives a size of 100.
					m_Size = m_Length*2;
					break;
				}
				
				case TdType.Byte:
				case TdType.VarByte:
				{
					// Byte columns use the length unchanged, so a length of 16 gives a size of 16.
					m_Size = m_Length;
					break;
				}
				
				case TdType.BigInt:
				case TdType.ByteInt:
				case TdType.Date:
				case TdType.Decimal:
				case TdType.Double:
				case TdType.Integer:
				case TdType.SmallInt:
				{
					// These types have a fixed size and must use the one-argument constructor.
					throw (new ArgumentException("The Specified Type Does Not Support a Length Specification", "dataType"));
				}
				
				default:
				{
					throw (new ArgumentException("The Specified Type Is Not Supported", "dataType"));
				}
			}
		}

		/// <summary>Uses the specified Teradata data type to initialize the TdColumn.</summary>
		/// <param name="dataType">The The Teradata data type associated with the column.</param>
		/// <exception cref="ArgumentException">An unsupported data type value was specified.</exception>
		private void InitializeType(TdType dataType)
		{
			switch (dataType)
			{
				case TdType.Byte:
				{
					// Byte with no length defaults to a length of 1 and a size of 1.
					m_Length = 1;
					m_Size = 1;
					break;
				}
				
				case TdType.ByteInt:
				{
					// ByteInt leaves Length at 0; only Byte sets a length here.
					m_Size = 1;
					break;
				}

				case TdType.Char:
				case TdType.SmallInt:
				{
					m_Size = 2;
					break;
				}

				case TdType.Date:
				case TdType.Decimal:
				case TdType.Integer:
				{
					m_Size = 4;
					break;
				}

				case TdType.BigInt:
				case TdType.Double:
				{
					m_Size = 8;
					break;
				}

				// Number is accepted only through this constructor. It always takes 16 bytes and
				// has no length, precision or scale.
				case TdType.Number:
				{
					m_Size = 16;
					break;
				}

				case TdType.VarByte:
				case TdType.VarChar:
				{
					// Variable-length types cannot get a default size and must use the length
					// constructor.
					throw (new ArgumentException("The Specified Type Requires a Length Specification", "dataType"));
				}
				
				default:
				{
					throw (new ArgumentException("The Specified Type Is Not Supported", "dataType"));
				}
			}
		}
	}
}
