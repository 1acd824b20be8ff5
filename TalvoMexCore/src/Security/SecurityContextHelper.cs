/*
 * Reads of Context resolve ISecurityPrincipalContex through the current resolver the first time,
 * then keep returning the instance cached in the static field.
 */
using Calnetro.Core.Core;
namespace TalvoMex.Core.Security
{
	public class SecurityContextHelper
    {
        private static ISecurityPrincipalContex _ctx;

        public static ISecurityPrincipalContex Context
        {
            get {
                    if (_ctx == null)
                    {
                        _ctx = Resolver.CurrentResolver.Resolve<ISecurityPrincipalContex>();
                    }
                return _ctx; }
        }
    }
}
