/*
 * Declares shared enumerations used across the game, covering UI layout, store purchases, teams,
 * vehicles, user-flow steps and report codes. Most take the default numbering, from 0 in
 * declaration order. Several set explicit values, and for those the number, not the position in
 * the list, is what a cast to int gives.
 */
using System;

public enum ButtonParamType {
	None,
	Empty,
	Int,
	Float,
	String,
	Button,
	GameObject
}

public enum BuyMethod
{
	Permanent,
	DayRental,
	WeekRental,
	MonthRental
}

public enum CameraShakeType
{
	GunFire,
	Weak,
	Strong
}

public enum CategoryTabs
{			
	Weapons,
	Vehicles,
	Gear,
	Items,
	Bundles,
	Arenas,
	Promotions,
	Characters
}

public enum ClanRoles
{
	Pending,
	Captain,
	Admin,
	Member
}

public enum ClickMode
{
	LeftClick,
	RightClick,
	Both
}

public enum ControlSizing
{
	Size,
	ShapeByWidth,
	ShapeByHeight,
	Anchors
}

public enum ControlSpace
{
	Screen,
	Parent
}

/// <summary>
/// The values are explicit and not contiguous: the first group runs from 0 to 3, and the second
/// starts at 101, skips 102 and runs on to 130. Casting an int that falls in a gap gives an unnamed
/// value.
/// </summary>
public enum DataPointType
{
	Auto_Banning = 0,
	VoteKick_Yes = 1,
	VoteKick_No = 2,
	VoteKick_Percent = 3,
	NoRecoilHack = 101,
	NoSpreadHack = 103,
	BigHeadHack = 104,
	SpeedHack1 = 105,
	HackTool = 106,
	NameVisibleHack2 = 107,
	KnifeRadius = 108,
	KnifeRange = 109,
	AutomaticGun = 110,
	RapidFire1 = 111,
	WeaponStats = 112,
	WeaponStats2 = 113,
	WeaponStats3 = 114,
	antiHackValue1 = 115,
	antiHackValue2 = 116,
	antiHackValue3 = 117,
	antiHackValue4 = 118,
	antiHackValue5 = 119,
	antiHackValue6 = 120,
	ClientData = 121,
	ClientData2 = 122,
	ProfileData = 123,
	ColorHack = 124,
	JoinLowLevels = 125,
	SpeedHack2 = 126,
	CharacterStateHack = 127,
	ControlPointHack = 128,
	AmmoHack = 129,
	Launched_App = 130

}

public enum DeployState

{
	InProgress = 0,
	WaitingForPlayers = 1,
	Starting = 2,
	GameEnded = 3,
	Closing = 4,
	Unknown = 5
}

public enum DynamicType
{
	spawnable,
	operable,
	objective
}

/// <summary>
/// Declaration order differs from the numbering: Mustache is 0, Full 1, Chin 2, Sides 3, Goatee 4
/// and None 5, so (FacialHair)1 is Full.
/// </summary>
public enum FacialHair
{
	None            = 5,
	Mustache	    = 0,
	Chin		    = 2,
	Goatee		    = 4,
	Sides		    = 3,
	Full		    = 1
}

public enum GameModeType{
	Eimination,
	TeamDeathmatch,
	AttackAndDefend,
	Demolition,
	CaptureTheFlag,
}

public enum HAlign
{
	Left,
	Center,
	Right
}

public enum HeadType
{
	Head1,
    Head2,
    Head3,
    Head4
}

public enum HitType
{
	CONCRETE,
	WOOD,
	METAL,
	OLD_METAL,
	GLASS,
	GENERIC,
}

public enum ItemSortType
{
	Date,
	Alphabetical,
	Rarity,
}

/// <summary>
/// Values run in order from Website = 0 to FB_Gameroom = 14. BuildTargetController.platform holds
/// one of them and copies it into the lobby's login modes.
/// </summary>
public enum LoginMode
{
	Website,
	FaceBook,
	MySpace,
	Mac,
	Windows,
	Wooglie,
	Kongregate,
	BoaCompra,
	Bigpoint,
	EVA,
	China,
	Login,
	Steam,
	VK,
	FB_Gameroom
}
/// <summary>
/// Internal to the assembly: Login is 0 and RegisterGameSession jumps to 7.
/// </summary>
enum MasterServerCommand{
	Login,
	RegisterGameSession = 7
}

public enum MatchType
{
	All,
	Infantry,
	Vehicle,
	Air,
	CVA,
	CVC,
}

public enum MaterialType  //Surfaces
{
	Concrete,
	Dirt,
	Snow,
	Mud,
	Wood,
	Metal,
	Glass
}

public enum MenuState
{
	None,
	Home,
	Character,
	Social,
	Settings,
	MatchDeploy,
	VehicleSpawn,
	MatchMaker,
	Loading,
	Achievements
}

public enum SeatType
{
	Passenger,
	Driver,
	Gunner,
	Sight,
}

public enum SpawnableType
{
	Basic,
	Operable
}

/// <summary>
/// Blue is 0, the implicit Red 1, Attacker 2, the implicit Defender 3 and None 4, so all five names
/// get distinct numbers even though None is listed first.
/// </summary>
public enum TeamType
{
	None = 4,
	Blue = 0,
	Red,
	Attacker = 2,
	Defender,
}

public enum TimeUnit
{
	Hours,
	Days
}

public enum TriggerDetection
{
	infantry,
	vehicle,
	all
}

public enum TriggerMode
{
	Enter,
	Exit,
	Stay
}

public enum UnitType
{
	Infantry,
	Tanks,
	Helicopters
}

public enum UserFlowType
{
	Logged_On, 
	Play_Bootcamp,
	Connected_to_Bootcamp,
	Disconnected_Bootcamp, 
	Joined_Bootcamp,
	Skipped_Bootcamp,
	Bootcamp_25,  
	Bootcamp_50,    
	Bootcamp_75,    
	Completed_Bootcamp,
	Quick_Match,    
	Browse_Matches, 
	Joining_Match,  
	Connected_to_Match,    
	Disconnected_Match,     
	Finished_Loading_Arena, 
	Clicked_Deploy_Or_Team, 
	Player_Moved,   
	Completed_Match_Or_Round,
	Completed_Round,         
	Completed_Match_TDM,     
	Completed_Match_Territories,
	Completed_Match_S_And_D,    
	Completed_Match_Survivor,  
	Completed_Match_A_And_D,   
	Completed_Match_FFA,       
	Completed_Match_LMS,       
	Launch_Mission,
	Done
}

public enum VAlign
{
	Top,
	Middle,
	Bottom
}

public enum VehicleWeaponType {
	MainGun,
	CoaxialMG,
	AutoCannon,
	Projectiles
}

public enum VoteKickError{
	NotAllowed,
	NotReady,
	InProgress,
	NotEnoughPlayers,
}

public enum Weather
{
	Sunny,
	Raining,
	Snowing
}
