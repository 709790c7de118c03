/*
 * Enumerations for GameHamBarGar; members number from 0 in declaration order, so MEAT is 6.
 */
namespace GameHamBarGar
{
	public enum BGMSORT
	{
		NORMAL,
		FAST,
	}

	public enum POPUPSORT
	{
		TUTOTIALMESSAGE,
		STARTMESSAGE,
		QUTTINGPOPUP,
		NEXTSTAGEPOPUP,
		WINSTAGEPOPUP,
		SUCCESSMISSION,
		FAILMISSION,
		WINNEWRECORDPOPUP,
		LOSENEWRECORDPOPUP,
		RewardNotice,
		LosePopup,
	}

	/// <summary>
	/// Code inside GameHamBarGar sees this SE, not the global SE, when it names SE unqualified.
	/// </summary>
	public enum SE
	{
		PUTSOURCE,
		SUCCESSMISSION,
		FAILMISSION,
		LOSESTAGE,
		WINNEWRECORD,
	}

	public enum SOURCESORT
	{
		BUN0,
		BUN1,
		ONION,
		CHEESE,
		TOMATO,
		CABBAGE,
		MEAT,
	}
}
