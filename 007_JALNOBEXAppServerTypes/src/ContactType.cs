/*
 * Lists contact kinds on a long base; Mobile is 0, so an unset ContactType field reads as Mobile.
 */
namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    public enum ContactType : long
    {
        Mobile = 0,

        EMail = 1,
        PhoneHome = 2,
        PhoneOffice = 3,
        FaxHome = 4,
        FaxOffice = 5,
    }
}
