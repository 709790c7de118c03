/*
 * Enumerations for GameHellStore, numbered from 0 in declaration order; its SE shadows the global
 * SE for code inside this namespace.
 */
namespace GameHellStore
{
	public enum COINSORT
	{
		WON100,
		WON500,
		WON1000,
		WON5000,
		WON10000,
		WON50000,
	}

	public enum CUSTOMERSORT
	{
		CUS0,
		CUS1,
		CUS2,
		CUS3,
		CUS4,
		CUS5,
		CUS6,
		CUS7,
		CUS8,
	}

	public enum MONEYSORT
	{
		TOTAL,
		GOT,
		REST,
		COUNTING,
	}

	public enum PRODUCTSORT
	{
		SNACK,
		SOCK,
		CANDY,
	}

	public enum SE
	{
		MISSIONCLEAR,
		MISSIONFAIL,
	}
}
