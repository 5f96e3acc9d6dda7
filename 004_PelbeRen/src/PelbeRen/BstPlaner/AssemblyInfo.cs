// The tests reach the planner's bulk split and the absence overview, which are internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("EnterpriseApplications.Tests")]
