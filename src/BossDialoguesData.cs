/*
 * Declares an abstract shape for boss dialogue data. It is a versioned list of tiers, and each
 * tier holds mini-bosses and one main boss. Their lines are split into lists of text messages for
 * the introduction, a player win and a player loss. Every member is abstract, so subclasses supply
 * the storage.
 */
using System.Collections.Generic;

public abstract class BossDialoguesData
{
	protected BossDialoguesData()
	{
	}

	public abstract List<Bosses> Tiers { get; set; }

	public abstract int Version { get; set; }

	public abstract class Bosses
	{
		protected Bosses()
		{
		}

		public abstract int Tier { get; set; }

		public abstract List<MiniBoss> MiniBosses { get; set; }

		public abstract Boss MainBoss { get; set; }
	}

	public abstract class MiniBoss
	{
		protected MiniBoss()
		{
		}

		public abstract string Type { get; set; }

		public abstract List<Message> Introduction { get; set; }

		public abstract List<Message> PlayerWins { get; set; }

		public abstract List<Message> PlayerLoses { get; set; }
	}

	public abstract class Boss
	{
		protected Boss()
		{
		}

		public abstract string Type { get; set; }

		/// <summary>
		/// Only the main boss has this extra message list for a tutorial character.
		/// </summary>
		public abstract List<Message> TutorialCharacter { get; set; }

		public abstract List<Message> Introduction { get; set; }

		public abstract List<Message> PlayerWins { get; set; }

		public abstract List<Message> PlayerLoses { get; set; }
	}

	public abstract class Message
	{
		protected Message()
		{
		}

		public abstract string Text { get; set; }
	}
}
