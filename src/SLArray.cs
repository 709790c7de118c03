/// <summary>
/// Global enumerations numbered from 0 in declaration order, so inserting or reordering a member
/// shifts every later value; this SE is distinct from the SE enums in the game namespaces.
/// </summary>
public enum BGM
{
	Home,
	Shop,
	Recycle,
}

/// <summary>
/// Has three color entries and FaceLook that PARTS lacks, while PARTS adds Sub, so shared names
/// differ in value: Wing is 4 here but 2 in PARTS, and Skirt is 29 against 26.
/// </summary>
public enum CLOTHING
{
	BodyColor,
	HairColor,
	EyeColor,
	BackgroundEffect,
	Wing,
	Body,
	HairBack,
	HairFront,
	HairDeco,
	Hat,
	HairSuperFront,
	FaceLook,
	FaceEffect,
	Eye,
	EyeBrow,
	EyeDeco,
	Mouth,
	FaceDeco,
	NeckDeco,
	Scarf,
	TopInner,
	Top,
	Vest,
	Outer,
	Socks,
	ShoesLow,
	PantsTight,
	ShoesHigh,
	PantsWide,
	Skirt,
}

/// <summary>
/// Ordered from Normal 0 to SuperSuperRare 3.
/// </summary>
public enum CLOTHINGRATING
{
	Normal,
	Rare,
	SuperRare,
	SuperSuperRare,
}

public enum GACHACOINRATING
{
	Bronze,
	Silver,
	Gold,
	Prism,
}

public enum MESSAGE
{
	RecycleSuccess,
}

public enum PARTS
{
	Sub,
	BackgroundEffect,
	Wing,
	Body,
	HairBack,
	HairFront,
	HairDeco,
	Hat,
	HairSuperFront,
	FaceEffect,
	Eye,
	EyeBrow,
	EyeDeco,
	Mouth,
	FaceDeco,
	NeckDeco,
	Scarf,
	TopInner,
	Top,
	Vest,
	Outer,
	Socks,
	ShoesLow,
	PantsTight,
	ShoesHigh,
	PantsWide,
	Skirt,
}

public enum PARTSGROUP
{
	Base,
	BackgorundEffect,
	Wing,
	Hair,
	HairDeco,
	Face,
	FaceEffect,
	FaceDeco,
	Neck,
	NeckDeco,
	Top,
	Bottom,
}

public enum PARTTIME
{
	HellStore,
	HamBarGar,
	WatchAd,
}

public enum POPUP
{
	PAUSE,
	BuyNotice,
	Network,
	ForceUpdate,
	NickNameSame,
	AcceNotice,
	SaveCharacter,
	PurchaseComplete,
	PurchaseQuestion,
	AlreadyRewarded,
	CashShopPanel,
	RibbonProductPurchaseNotice,
	CommonNotice,
	AdWaiting,
}

public enum SE
{
	Click,
	Exit,
	RecycleSuccess,
	GachaRare,
	GachaSuperRare,
	GachaUniqueRare,
}
