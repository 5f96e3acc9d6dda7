[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("EnterpriseApplications.Tests")]
