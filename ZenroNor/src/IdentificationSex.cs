/*
 * Two values for the sex on an identification: male or female.
 */
namespace ZenroNor {
	public enum IdentificationSex {
		MALE,
		FEMALE
	}
}
