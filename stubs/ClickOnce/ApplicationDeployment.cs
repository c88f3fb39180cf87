// Stand-in for the ClickOnce launcher (System.Deployment.Application.ApplicationDeployment, which Mono
// lacks): the program counts as started from a ClickOnce link when its first command-line argument is
// an http(s) URL, and that URL is the activation URL with its query string.
using System;

namespace System.Deployment.Application
{
    public class ApplicationDeployment
    {
        ApplicationDeployment(Uri activationUri)
        {
            ActivationUri = activationUri;
        }

        public Uri ActivationUri { get; }

        public static bool IsNetworkDeployed => Link() != null;

        public static ApplicationDeployment CurrentDeployment
        {
            get
            {
                Uri link = Link();
                if (link == null)
                    throw new InvalidDeploymentException("Application identity is not set.");
                return new ApplicationDeployment(link);
            }
        }

        static Uri Link()
        {
            string[] args = Environment.GetCommandLineArgs();
            return args.Length > 1 && Uri.TryCreate(args[1], UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) ? uri : null;
        }
    }

    public class InvalidDeploymentException : SystemException
    {
        public InvalidDeploymentException(string message) : base(message) { }
    }
}
