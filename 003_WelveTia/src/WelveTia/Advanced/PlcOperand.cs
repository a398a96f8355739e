/*
 * Identifies a controller memory area by an PlcOperandType and, for data blocks and user-defined
 * types, a number from 0 to 65535. A number of -1 means the area has no number. Fixed areas are
 * served by static instances created on first use, and data blocks and user-defined types come
 * from per-number caches, all guarded by one lock, so requests for the same area normally share
 * one object. Parse and TryParse try the IEC pattern first and then the Siemens pattern, pass the
 * regex groups to Create, and then write the text and standard onto the shared instance that comes
 * back. Ordering, equality and hashing depend only on the type and the number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;


namespace WelveTia.Advanced
{
	#region Types

	/// <summary>
	/// Representa a identificação de um operando a nivel de cpu.
	/// </summary>
	[Serializable]
	public class PlcOperand : PlcIdentity, IEquatable<PlcOperand>, IComparable<PlcOperand>
	{

		#region | Fields |

		/// <summary>
		/// Upper bound for data block and user-defined type numbers. Create returns null for any
		/// parsed number above it, and the numbered constructor rejects it.
		/// </summary>
		public const int MaxNumber = 65535;
		public const int MinNumber = 0;

		/// <summary>
		/// Both patterns are built once and shared. IEC is always tried before Siemens, so text
		/// that matches both is read as IEC.
		/// </summary>
		private static readonly PlcAddressRegex IECRegex = new PlcAddressRegex(PlcOperandStandard.IEC);
		private static readonly PlcAddressRegex SiemensRegex = new PlcAddressRegex(PlcOperandStandard.Siemens);

		/// <summary>
		/// Fixed-area singletons, each created once under syncRoot by its property and then reused
		/// by that property, Of and All.
		/// </summary>
		private static PlcCounterOperand counter;
		/// <summary>
		/// One entry per data block number, added on first request and never removed, so each
		/// number maps to a single shared instance for the life of the process.
		/// </summary>
		private static Dictionary<int, PlcDataBlockOperand> dataBlocks = new Dictionary<int, PlcDataBlockOperand>();
		private static PlcOperand flag;
		private static PlcInputOperand input;
		private static PlcOperand output;
		private static PlcPeripheryInputOperand peripheryInput;
		private static PlcPeripheryOutputOperand peripheryOutput;
		private static PlcTimerOperand timer;
		/// <summary>
		/// The single lock shared by every lazy property, both caches and the enumeration in All.
		/// </summary>
		private static object syncRoot = new object();
		private static Dictionary<int, PlcOperand> userDefinedTypes = new Dictionary<int, PlcOperand>();

		/// <summary>
		/// -1 for areas that carry no number; otherwise a value from MinNumber to MaxNumber.
		/// </summary>
		private int number;
		/// <summary>
		/// Written by Parse and TryParse. Instances built by the numbered constructors or by
		/// deserialization keep null until one of them returns that instance.
		/// </summary>
		private string originalString;
		/// <summary>
		/// Like originalString, this is written only when parsing; otherwise it keeps the default
		/// value of PlcOperandStandard.
		/// </summary>
		private PlcOperandStandard standard;
		private PlcOperandType type;

		#endregion

		#region | Constructors |

		#region | Areas |

		/// <summary>
		/// Builds a fixed area with number -1. Data blocks are rejected because they always need a
		/// number; user-defined types are not checked here.
		/// </summary>
		protected PlcOperand(PlcOperandType type)
		{
			if (type == PlcOperandType.DataBlock)
			{
				throw new ArgumentException(StringResolver.GetString(-1445222570));
			}

			this.type = type;
			this.number = -1;
		}

		/// <summary>
		/// Builds a numbered area. Only DataBlock and UserDefinedType pass, and the number must lie
		/// from 0 to 65535. For example, DataBlock with 70000 fails the range check, and Input with
		/// any number fails the type check.
		/// </summary>
		protected PlcOperand(PlcOperandType type, int number)
		{
			switch (type)
			{
				case PlcOperandType.DataBlock:
				case PlcOperandType.UserDefinedType:
					ArgumentGuard.ValidateInRange<int>(number, nameof(number), PlcOperand.MinNumber, PlcOperand.MaxNumber);
					this.type = type;
					this.number = number;
					break;

				default:
					throw new ArgumentException(StringResolver.GetString(-1445222523));
			}
		}

		#endregion

		#region | Serialization |

		/// <summary>
		/// Inicializa a instancia dessa classe a partir das informações de serialização recebida.
		/// </summary>
		/// <param name="info">Os dados para serialização da classe.</param>
		/// <param name="context">A origem e o destino dos dados.</param>
		protected PlcOperand(SerializationInfo info, StreamingContext context)
		{
			ArgumentGuard.ValidateNotNull(info, nameof(info), false);

			// Obtém os valores a partir do contexto de serialização.
			this.type = (PlcOperandType)info.GetInt32(StringResolver.GetString(-1445222460));
			// Both keys must stay identical to the ones written in GetObjectData. OriginalString
			// and Standard are not in the stream, so they are not restored.
			this.number = info.GetInt32(StringResolver.GetString(-1445222455));
		}

		#endregion

		#region | Internal |

		private PlcOperand()
		{
			this.originalString = string.Empty;
		}

		#endregion

		#endregion

		#region | Properties |

		/// <summary>
		/// Obtém a área preditivo de contadores (C|Timer|Counter).
		/// </summary>
		public static PlcCounterOperand Counter
		{
			get
			{
				// The check and the creation happen under syncRoot, so concurrent first calls
				// create only one instance; the field is read again after the lock is released.
				lock (syncRoot)
				{
					if (counter == null)
					{
						counter = new PlcCounterOperand();
					}
				}

				return counter;
			}
		}

		/// <summary>
		/// Obtém a área preditivo de bloco de dados.
		/// </summary>
		/// <param name="number">O numero da DB</param>
		/// <returns>A instancia do objeto.</returns>
		public static PlcDataBlockOperand DataBlock(int number)
		{
			// Returns the cached instance for this number or creates and stores it. This method
			// does not check the range itself; the range check happens only when a new instance is
			// constructed.
			lock (syncRoot)
			{
				if (dataBlocks.ContainsKey(number))
				{
					return dataBlocks[number];
				}
				else
				{
					PlcDataBlockOperand area = new PlcDataBlockOperand(number);
					dataBlocks.Add(number, area);
					return area;
				}
			}
		}

		/// <summary>
		/// Obtém a área preditivo de flags (M|Merker|Markers)
		/// </summary>
		public static PlcOperand Flag
		{
			get
			{
				lock (syncRoot)
				{
					// Same lazy, lock-guarded creation as Counter.
					if (flag == null)
					{
						flag = new PlcOperand(PlcOperandType.Flag);
					}
				}

				return flag;
			}
		}

		/// <summary>
		/// Obtém a área preditivo de imagem de processo de entradas(E|Eingaben|Inputs).
		/// </summary>
		public static PlcInputOperand Input
		{
			get
			{
				lock (syncRoot)
				{
					if (input == null)
					{
						input = new PlcInputOperand();
					}
				}

				return input;
			}
		}

		/// <summary>
		/// Contém o número do operando.
		/// </summary>
		public int Number
		{
			get
			{
				return this.number;
			}
		}
		/// <summary>
		/// Obtém a área preditivo de imagem de processo de saídas(A|Ausgabe|Output).
		/// </summary>
		public static PlcOperand Output
		{
			get
			{
				lock (syncRoot)
				{
					if (output == null)
					{
						output = new PlcOperand(PlcOperandType.Output);
					}
				}

				return output;
			}
		}

		/// <summary>
		/// Contém a representação literal do operando.
		/// </summary>
		public string OriginalString
		{
			get
			{
				return this.originalString;
			}
		}

		/// <summary>
		/// Obtém a área preditivo de entradas periféricas (PE|Peripherie Eingang|PI|Peripheral Input).
		/// </summary>
		public static PlcPeripheryInputOperand PeripheryInput
		{
			get
			{
				lock (syncRoot)
				{
					if (peripheryInput == null)
					{
						peripheryInput = new PlcPeripheryInputOperand();
					}
				}

				return peripheryInput;
			}
		}

		/// <summary>
		/// Obtém a área preditivo de saídas periféricas (PA|Peripherie Ausgabe|PQ|Peripheral Output).
		/// </summary>
		public static PlcPeripheryOutputOperand PeripheryOutput
		{
			get
			{
				lock (syncRoot)
				{
					if (peripheryOutput == null)
					{
						peripheryOutput = new PlcPeripheryOutputOperand();
					}
				}

				return peripheryOutput;
			}
		}

		/// <summary>
		/// Obtém o padrão símbolico de identificação do operando.
		/// </summary>
		public PlcOperandStandard Standard
		{
			get
			{
				return this.standard;
			}
		}

		/// <summary>
		/// Obtém a área preditivo de timers (T|Zeit|Timers).
		/// </summary>
		public static PlcTimerOperand Timer
		{
			get
			{
				lock (syncRoot)
				{
					if (timer == null)
					{
						timer = new PlcTimerOperand();
					}
				}

				return timer;
			}
		}

		/// <summary>
		/// Obtém o tipo de operando.
		/// </summary>
		public PlcOperandType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// Obtém a área preditivo de tipo definido pelo o usuario.
		/// </summary>
		/// <param name="number">O numero da UDT</param>
		/// <returns>A instancia do objeto.</returns>
		public static PlcOperand UserDefinedType(int number)
		{
			// Same cache-or-create rule as DataBlock, kept in a separate dictionary, so UDT 5 and
			// DB 5 are distinct instances.
			lock (syncRoot)
			{
				if (userDefinedTypes.ContainsKey(number))
				{
					return userDefinedTypes[number];
				}
				else
				{
					PlcOperand area = new PlcOperand(PlcOperandType.UserDefinedType, number);
					userDefinedTypes.Add(number, area);
					return area;
				}
			}
		}
		#endregion

		#region | Methods |

		/// <summary>
		/// Determina se <see cref="PlcOperand"/> é menor do que outro.
		/// </summary>
		/// <param name="left">O lado esquerdo da operação.</param>
		/// <param name="right">O lado direito da operação.</param>
		/// <returns>true se é menor; caso contrario, false.</returns>
		public static bool operator <(PlcOperand left, PlcOperand right)
		{
			// Left must not be null. A null right always ranks lower, because CompareTo returns 1
			// for it, so X < null is false.
			ArgumentGuard.ValidateNotNull(left, nameof(left), false);

			return left.CompareTo(right) < 0;
		}

		/// <summary>
		/// Determina se <see cref="PlcOperand"/> é menor o igual a outro.
		/// </summary>
		/// <param name="left">O lado esquerdo da operação.</param>
		/// <param name="right">O lado direito da operação.</param>
		/// <returns>true se é menor ou igual; caso contrario, false.</returns>
		public static bool operator <=(PlcOperand left, PlcOperand right)
		{
			// Same null rule as the < operator, so X <= null is false.
			ArgumentGuard.ValidateNotNull(left, nameof(left), false);

			return left.CompareTo(right) <= 0;
		}

		/// <summary>
		/// Determina se dois <see cref="PlcOperand"/> não são iguais.
		/// </summary>
		/// <param name="left">O lado esquerdo da operação.</param>
		/// <param name="right">O lado direito da operação.</param>
		/// <returns>true se não são iguais; caso contrario, false.</returns>
		public static bool operator !=(PlcOperand left, PlcOperand right)
		{
			// Delegates to ==, so null handling matches it exactly.
			return !(left == right);
		}

		/// <summary>
		/// Determina se os dois operandos são iguais.
		/// </summary>
		/// <param name="left">O lado esquerdo da operação.</param>
		/// <param name="right">O lado direito da operação.</param>
		/// <returns>true se são iguais; caso contrario, false.</returns>
		public static bool operator ==(PlcOperand left, PlcOperand right)
		{
			// Two nulls are equal, and null never equals an instance. Otherwise the result comes
			// from Equals, which compares only type and number.
			if (((object)left) == null)
			{
				return ((object)right) == null;
			}

			return left.Equals(right);
		}

		/// <summary>
		/// Determina se <see cref="PlcOperand"/> é maior do que outro.
		/// </summary>
		/// <param name="left">O lado esquerdo da operação.</param>
		/// <param name="right">O lado direito da operação.</param>
		/// <returns>true se <paramref name="left"/> é maior do que <paramref name="right"/>; caso contrario, false.</returns>
		public static bool operator >(PlcOperand left, PlcOperand right)
		{
			// Swaps the operands onto <, so here it is right that must not be null.
			return right < left;
		}

		/// <summary>
		/// Determina se <see cref="PlcOperand"/> é maior ou igual a outro.
		/// </summary>
		/// <param name="left">O lado esquerdo da operação.</param>
		/// <param name="right">O lado direito da operação.</param>
		/// <returns>true se <paramref name="left"/> é maior ou igual a <paramref name="right"/>; caso contrario, false.</returns>
		public static bool operator >=(PlcOperand left, PlcOperand right)
		{
			// Swaps the operands onto <=, so the non-null requirement moves to right.
			return right <= left;
		}

		/// <summary>
		/// Converte implicitamente para operando um dado valor de operando.
		/// </summary>
		/// <param name="value">O valor.</param>
		/// <returns>O operando convertido.</returns>
		public static implicit operator PlcOperand(string value)
		{
			// Text that is not recognised throws FormatException from Parse rather than producing
			// null.
			return Parse(value);
		}

		/// <summary>
		/// Enumera todos os operandos da configuração da CPU.
		/// </summary>
		/// <returns>Um enumerador.</returns>
		public static IEnumerable<PlcOperand> All()
		{
			// The fixed input, output and flag areas are yielded first, then the cached data
			// blocks and user-defined types, then counters and timers.
			yield return PlcOperand.Input;
			yield return PlcOperand.PeripheryInput;
			yield return PlcOperand.Output;
			yield return PlcOperand.PeripheryOutput;
			yield return PlcOperand.Flag;

			// The cached data blocks are copied under the lock and yielded after it is released.
			// Only blocks requested so far appear, in dictionary order.
			PlcDataBlockOperand[] blocks;
			lock (syncRoot)
			{
				blocks = PlcOperand.dataBlocks.Values.ToArray();
			}

			foreach (var area in blocks)
			{
				yield return area;
			}

			PlcOperand[] types;
			lock (syncRoot)
			{
				types = PlcOperand.userDefinedTypes.Values.ToArray();
			}

			foreach (var area in types)
			{
				yield return area;
			}

			yield return PlcOperand.Counter;
			yield return PlcOperand.Timer;
		}

		/// <summary>
		/// Enumera os tipos primitivos de dados suportados pelo <paramref name="type"/> informado.
		/// </summary>
		/// <param name="type">O tipo do operando.</param>
		/// <returns>Uma coleção de tipos primitivos do PLC.</returns>
		public static PlcRawType[] GetSupportedRawTypes(PlcOperandType type)
		{
			PlcRawType[] types;

			switch (type)
			{
				// An empty array, matching IsSupported, which returns false for every raw type of
				// a user-defined type.
				case PlcOperandType.UserDefinedType:
					{
						// Não definimos como suportado por setter ter que implementar o getter.
						types = new PlcRawType[] { };
						break;
					}

				// Every PlcRawType value except Default.
				case PlcOperandType.Counter:
				case PlcOperandType.Timer:
					{
						// Desconsidera-se este tipos primitivos de acesso  variável ao operando.
						types = Enum.GetValues(typeof(PlcRawType)).Cast<PlcRawType>().Except(new PlcRawType[] { default(PlcRawType) })
							.ToArray();
						break;
					}

				// All PlcRawType values, Default included.
				default:
					{
						types = Enum.GetValues(typeof(PlcRawType)).Cast<PlcRawType>()
							.ToArray();
						break;
					}
			}

			return types;
		}

		/// <summary>
		/// Valida se tipo primitivo de dado informado é suportado pelo <paramref name="type"/> informado.
		/// </summary>
		/// <param name="type">O tipo do operando.</param>
		/// <param name="rawType">O tipo primitivo a ser sondado.</param>
		/// <returns>True se suportado; caso contrário, false.</returns>
		public static bool IsSupported(PlcOperandType type, PlcRawType rawType)
		{
			// Applies the same rules as GetSupportedRawTypes without building an array, so the two
			// must be changed together.
			if (type == PlcOperandType.UserDefinedType)
			{
				// Não definimos como suportado por setter ter que implementar o getter.
				return false;
			}
			else if ((rawType == default(PlcRawType)) && ((type == PlcOperandType.Counter) || (type == PlcOperandType.Timer)))
			{
				// Desconsidera-se este tipos primitivos de acesso  variável ao operando.
				return false;
			}

			return true;
		}

		/// <summary>
		/// Obtém o operando correspondente ao <paramref name="type"/>.
		/// <param name="type">Um <see cref="PlcOperandType"/> que representa o tipo de operando.</param>
		/// <returns>Uma instancia de <see cref="PlcOperand"/>.</returns>
		/// </summary>
		public static PlcOperand Of(PlcOperandType type)
		{
			// Data blocks need a number, so callers must use DataBlock(number) instead. A
			// user-defined type reaches the default case and throws as well.
			if (type == PlcOperandType.DataBlock)
			{
				throw new ArgumentException(StringResolver.GetString(-1445222436));
			}

			switch (type)
			{
				case PlcOperandType.Counter:
					return PlcOperand.Counter;

				case PlcOperandType.Flag:
					return PlcOperand.Flag;

				case PlcOperandType.Input:
					return PlcOperand.Input;

				case PlcOperandType.Output:
					return PlcOperand.Output;

				case PlcOperandType.PeripheryInput:
					return PlcOperand.PeripheryInput;

				case PlcOperandType.PeripheryOutput:
					return PlcOperand.PeripheryOutput;

				case PlcOperandType.Timer:
					return PlcOperand.Timer;

				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// Converte a representação em forma de string de um operando a instancia equivalente.
		/// </summary>
		/// <param name="value">Uma string que contém o operando a ser convertido.</param>
		/// <returns>Instancia de <see cref="PlcOperand"/>.</returns>
		public static PlcOperand Parse(string value)
		{
			PlcOperand operand = null;
			GroupCollection groups = null;
			PlcOperandStandard standard = PlcOperandStandard.Siemens;

			// Reconhece o operando e converte úteis dados para o grupo.
			if (IECRegex.IsMatch(value))
			{
				groups = IECRegex.Match(value).Groups;
				standard = PlcOperandStandard.IEC;
			}
			else if (SiemensRegex.IsMatch(value))
			{
				groups = SiemensRegex.Match(value).Groups;
				standard = PlcOperandStandard.Siemens;
			}

			// If neither pattern matches, groups stays null and the FormatException below is
			// thrown. Create can also return null for matched text whose number is above 65535, or
			// that has no number for a DB or UDT.
			if (groups != null)
			{
				operand = PlcOperand.Create(groups, standard);
			}

			if (operand == null)
			{
				throw new FormatException(StringResolver.GetString(-1445224432));
			}

			// The returned object is the shared cached instance, so these two values reflect the
			// latest parse of that area. For example, parsing two spellings of the same data block
			// leaves the second spelling on both results.
			operand.originalString = value;
			operand.standard = standard;

			// Provê o resultado!
			return operand;
		}

		/// <summary>
		///  Tenta converter a representação em forma de string de um operando para instancia equivalente.
		/// </summary>
		/// <param name="value">Uma string que contém o operando a ser convertido.</param>
		/// <param name="operand">Quando este método retorna, contém a instancia de <see cref="PlcOperand"/> equivalente.</param>
		/// <returns>True se a conversão foi bem sucedida; caso contrário false.</returns>
		public static bool TryParse(string value, out PlcOperand operand)
		{
			// The out value is null on every false result, including text that matched but that
			// Create rejected.
			operand = null;

			if (value == null)
			{
				return false;
			}

			// Reconhece o operando e converte úteis dados para o grupo.
			bool matched = true;
			GroupCollection groups = null;
			PlcOperandStandard standard = PlcOperandStandard.Siemens;

			if (IECRegex.IsMatch(value))
			{
				groups = IECRegex.Match(value).Groups;
				standard = PlcOperandStandard.IEC;
			}
			else if (SiemensRegex.IsMatch(value))
			{
				groups = SiemensRegex.Match(value).Groups;
				standard = PlcOperandStandard.Siemens;
			}
			else
			{
				matched = false;
			}

			// Identifica o tipo de operando através do PlcOperandType.
			if (groups != null)
			{
				// As in Parse, the text and standard are written onto the shared instance returned
				// by Create.
				operand = PlcOperand.Create(groups, standard);

				if (operand != null)
				{
					operand.originalString = value;
					operand.standard = standard;
				}
			}

			// Provê o resultado!
			return (matched == true) && (operand != null);
		}

		/// <summary>
		/// Compara com outro operando e retorna um inteiro que indica se o atual deve ser posicionado antes, após ou na mesma posição no pedido de classificação.
		/// </summary>
		/// <param name="other">O operando a comparar.</param>
		/// <returns>Um valor menor que zero se a ordem é anterior a outra; um valor zero, se estes estiver na mesma posição na ordem; e um valor maior que zero, se a ordem é posterior a outra.</returns>
		public override int CompareTo(object other)
		{
			// Anything that is not a PlcOperand, including null, becomes null and therefore ranks
			// lower.
			return CompareTo(other as PlcOperand);
		}

		/// <summary>
		/// Compara com outro operando e retorna um inteiro que indica se o atual deve ser posicionado antes, após ou na mesma posição no pedido de classificação.
		/// </summary>
		/// <param name="other">O operando a comparar.</param>
		/// <returns>Um valor menor que zero se a ordem é anterior a outra; um valor zero, se estes estiver na mesma posição na ordem; e um valor maior que zero, se a ordem é posterior a outra.</returns>
		public int CompareTo(PlcOperand other)
		{
			// Impedi qualquer comparação com um componente nulo.
			if (other == null)
			{
				// A null other always ranks below this instance.
				return 1;
			}

			// Verifica a área de ambos os operandos.
			if (this.type != other.type)
			{
				// Areas are ordered first by the numeric value of their PlcOperandType.
				if (this.type > other.type)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}

			// Verifica o número (quando DB) de ambos os operandos.
			if (this.number != other.number)
			{
				// Within one type, the number decides. For example, DB5 against DB12 gives -1.
				// Fixed areas all carry -1, so two of the same type compare as 0.
				if (this.number > other.number)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}

			return 0;
		}

		/// <summary>
		/// Determina se <see cref="PlcOperand"/> é igual a outro.
		/// </summary>
		/// <param name="other">O outro objeto a comparar.</param>
		/// <returns>true se são iguais; caso contrario, false.</returns>
		public override bool Equals(object other)
		{
			return Equals(other as PlcOperand);
		}

		/// <summary>
		/// Determina se <see cref="PlcOperand"/> é igual a outro.
		/// </summary>
		/// <param name="other">O outro objeto a comparar.</param>
		/// <returns>true se são iguais; caso contrario, false.</returns>
		public bool Equals(PlcOperand other)
		{
			// Equality means same ordering position: same type and same number, regardless of
			// OriginalString or Standard.
			return CompareTo(other) == 0;
		}

		/// <summary>
		/// Returna o código hash para um objeto.
		/// </summary>
		/// <returns>Um inteiro com sinal de 32 bits.</returns>
		public override int GetHashCode()
		{
			// Always hashes the IEC spelling, so the hash does not depend on the instance's
			// Standard. Equal type and number give the same text, which keeps the hash consistent
			// with Equals.
			return this.ToString(PlcOperandStandard.IEC)
				.GetHashCode();
		}

		/// <summary>
		/// Preenche um objeto <see cref="SerializationInfo"/> com os dados necessários para serializar a instancia atual.
		/// </summary>
		/// <param name="info">O objeto a ser preenchido com dados.</param>
		/// <param name="context">O destino da serialização.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			ArgumentGuard.ValidateNotNull(info, nameof(info), false);

			// Registra os valores no contexto da serialização.
			info.AddValue(StringResolver.GetString(-1445222460), (int)this.Type);
			// Only the type and the number are written; the parsed text and the standard are left
			// out.
			info.AddValue(StringResolver.GetString(-1445222455), this.Number);
		}

		/// <summary>
		/// Retorna uma string que representa o operando.
		/// </summary>
		/// <returns>Uma string que representa uma operando.</returns>
		public override string ToString()
		{
			// The default text is the Siemens spelling, even for instances parsed from IEC text.
			return this.ToString(PlcOperandStandard.Siemens);
		}

		/// <summary>
		/// Retorna uma string que representa o operando.
		/// </summary>
		/// <param name="standard">O padrão do área.</param>
		/// <returns>Uma string que representa operando.</returns>
		public string ToString(PlcOperandStandard standard)
		{
			string area = PlcOperandTypes.GetString(this.type, standard);

			// A fixed area prints only its area name. A numbered area combines the name with its
			// number through a resource format string.
			if (this.number == -1)
			{
				return area;
			}
			else
			{
				return string.Format(StringResolver.GetString(-1445224394), area, this.number);
			}
		}

		/// <summary>
		/// Obtéem um operando a partir do agrupamento de uma expressão de operando bem sucedida.
		/// </summary>
		/// <param name="groups">O agrupamento.</param>
		/// <param name="standard">O padrão.</param>
		/// <returns>Um <see cref="PlcOperand"/>.</returns>
		private static PlcOperand Create(GroupCollection groups, PlcOperandStandard standard)
		{
			// Converte o grupo em operando. The groups are named as PlcAddress reads them: the
			// operand letters stand in NumberPattern, the operand number in AreaPattern.
			var type = PlcOperandTypes.GetType(groups[PlcAddressRegex.NumberPattern].Value, standard);

			// Valida o número do DB da String em Formato Siemens para verificar se o mesmo por DB ou UDT.
			string tmp = groups[PlcAddressRegex.AreaPattern].Value;
			// -1 stands for an absent number and is kept when the number group is empty.
			int number = -1;

			// For areas other than DB and UDT, the number is only checked against MaxNumber and is
			// then dropped.
			if (!string.IsNullOrEmpty(tmp))
			{
				number = int.Parse(tmp);
			}

			// A number above 65535 makes the whole text invalid, so Parse throws and TryParse
			// returns false.
			if (number > PlcOperand.MaxNumber)
			{
				// Informa um número inválido para o DB ou UDT.
				return null;
			}

			// Verifica se temos acesso a operando do tipo DB!
			if (type == PlcOperandType.DataBlock)
			{
				// A validação da número do DB depende do modo uso: Identificação (-1) ou Acesso (0|1|2|.|65.535)
				if (number < 0)
				{
					// A data block written without a number cannot be parsed.
					return null;
				}

				// Provê o resultado do DB!
				return PlcOperand.DataBlock(number);
			}
			else if (type == PlcOperandType.UserDefinedType)
			{
				// A validação da número do UDT depende do modo uso: Identificação (-1) ou Acesso (0|1|2|.|65.535)
				if (number < 0)
				{
					// A user-defined type written without a number is rejected just like a data
					// block.
					return null;
				}

				// Provê o resultado do UDT!
				return PlcOperand.UserDefinedType(number);
			}

			// Provê o resultado do operando!
			return PlcOperand.Of(type);
		}


		#endregion

	}

	#endregion
}
