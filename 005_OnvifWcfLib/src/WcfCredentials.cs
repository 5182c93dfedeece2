/*
 * Holds one fixed set of credentials: a security kind, user name, password and a service time
 * shift, all set once in construction and read through get-only properties.
 */
using System;

namespace OnvifWcfLib
{
  public class WcfCredentials
  {
    private SecurityKind _securityKind;
    private string _user;
    private string _password;
    private TimeSpan _serviceTimeShift;


    public WcfCredentials(SecurityKind kind, string user, string psw, Int64 serviceShiftSeconds)
    {
      _securityKind = kind;
      _user = user;
      _password = psw;
      // Whole seconds become a TimeSpan, so 90 gives a shift of 1 minute 30 seconds, and a
      // negative count gives a negative shift.
      _serviceTimeShift = TimeSpan.FromSeconds(serviceShiftSeconds);
    }


    public WcfCredentials() : this(SecurityKind.Anonymous, "", "", 0) { }
    public WcfCredentials(SecurityKind k, string u, string p) : this(k, u, p, 0) { }

    public SecurityKind Security { get { return _securityKind; } }
    public string User { get { return _user; } }
    public string Psw { get { return _password; } }
    public TimeSpan ServiceTimeShift { get { return _serviceTimeShift; } }
  }
}
