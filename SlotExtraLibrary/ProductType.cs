/// <summary>
/// Enum of product identifiers, declared outside any namespace and grouped in numbered bands with
/// gaps between them, so some int values in these ranges name no member.
/// </summary>
public enum ProductType
{
    Pack1 = 1,
    Pack2 = 2,
    Pack3 = 3,
    Pack4 = 4,
    Pack5 = 5,
    Pack6 = 6,
    Pack7 = 7,
    Pack8 = 8,
    Pack9 = 9,


    SpecialOffer1 = 41,
    SpecialOffer2 = 42,
    SpecialOffer3 = 43,
    

    WelcomeOffer1 = 51,
    WelcomeOffer2 = 52,
    WelcomeOffer3 = 53,

    ExtraSpin = 71,

    PiggyBank = 81,

    MonthlyOffer1 = 100,
    MonthlyOffer2 = 101,

    RenewableOffer1 = 120,
    RenewableOffer2 = 121,
}
