/*
 * Names card issuers as enum members, ending with an UNKNOWN member.
 */
namespace ZenroNor {
	public enum FinancialCardIssuerName{ AMERICAN_EXPRESS,DINERS_CLUB,CARTE_BLANCH,DISCOVER,ENROUTE,JCB,MASTER_CARD,VISA,UNKNOWN,};
}
