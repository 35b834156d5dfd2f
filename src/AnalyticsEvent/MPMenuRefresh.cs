/*
 * Holds the multiplayer menu state in typed fields. Each property setter stores the value and also
 * adds a matching parameter. The constructor starts the fields at sentinels, and isEventValid
 * reports whether every value has since been set.
 */
namespace AnalyticsEvent
{
	public class MPMenuRefresh : BaseAnalyticsEvent
	{
		protected Difficulty m_difficulty;		
		protected int m_opponentTierLevel;
		protected int m_opponentRating;
		protected int m_opponentRank;
		protected string m_opponentAnimalType;
		protected string m_localAnimalType;
		protected int m_findOpponentCount;

		public Difficulty difficulty
		{
			get
			{
				return m_difficulty;
			}
			set
			{
				m_difficulty = value;
				// AddParam uses Dictionary.Add, so setting the same property twice on one instance
				// throws.
				AddParam ("Difficulty", value.ToString());
			}
		}
				
		public int opponentTierLevel
		{
			get
			{
				return m_opponentTierLevel;
			}	
			set
			{
				m_opponentTierLevel = value;
				AddParam ("OpponentTierLevel", value.ToString());
			}
		}

		public int opponentRating
		{
			get
			{
				return m_opponentRating;
			}	
			set
			{
				m_opponentRating = value;
				AddParam ("OpponentAnimalRating", value.ToString());
			}
		}

		public int opponentRank
		{
			get
			{
				return m_opponentRank;
			}
			set
			{
				m_opponentRank = value;
				AddParam ("OpponentRank", value.ToString());
			}
		}	

		public string opponentAnimalType
		{
			get
			{
				return m_opponentAnimalType;
			}	
			set
			{
				m_opponentAnimalType = value;
				// Calling value.ToString() on a null string throws, so the string properties need
				// a non-null value.
				AddParam("OpponentAnimalType", value.ToString());
			}
		}

		public string localAnimalType
		{
			get
			{
				return m_localAnimalType;
			}	
			set
			{
				m_localAnimalType = value;
				AddParam("PlayerAnimalType", value.ToString());
			}
		}
		
		public int findOpponentCount
		{
			get
			{
				return m_findOpponentCount;
			}	
			set
			{
				m_findOpponentCount = value;
				AddParam ("FindOpponentCount", value.ToString());
			}
		}

		/// <summary>
		/// The fields are assigned directly rather than through the properties, so a new event
		/// starts with no parameters.
		/// </summary>
		public MPMenuRefresh()
		{
			m_difficulty = Difficulty.None;
			m_opponentTierLevel = -1;
			m_opponentRating = -1;
			m_opponentRank = -1;
			m_opponentAnimalType = string.Empty;
			m_localAnimalType = string.Empty;
			m_findOpponentCount = -1;
		}
	
		public override string Category { get { return "MPMenuRefresh"; } }
		
		/// <summary>
		/// A real value equal to a sentinel, such as a rating of -1, counts as unset and makes this
		/// false.
		/// </summary>
		public bool isEventValid()
		{
			return (difficulty != Difficulty.None) && 
				(opponentTierLevel != -1) && 
				(opponentRank != -1) &&
				(opponentRating != -1) &&
				(opponentAnimalType != string.Empty) && 
				(localAnimalType != string.Empty) &&
				(findOpponentCount != -1); 
		}
	}
}
