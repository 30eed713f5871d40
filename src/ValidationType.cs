/// <summary>
/// Has two members, facebook and ads, with values 0 and 1.
/// </summary>
public enum ValidationType {
	facebook,
	ads
}
