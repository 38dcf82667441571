/// <summary>
/// Holds the tag strings that objects are found and told apart by; each value equals its constant's
/// name, so the spelling yello_wall is the tag itself.
/// </summary>
public static class Tags {
	public const string guy="guy";
	public const string finger_controller="finger_controller";
	public const string time_stat="time_stat";
	public const string guy_config="guy_config";
	public const string finish_level="finish_level";
	public const string clear="clear";
	public const string pause="pause";
	public const string guy_hand="guy_hand";
	public const string bullet="bullet";
	public const string yello_wall="yello_wall";
	public const string enemy_spider="enemy_spider";
	public const string ray_kill="ray_kill";
	public const string saw="saw";
}
