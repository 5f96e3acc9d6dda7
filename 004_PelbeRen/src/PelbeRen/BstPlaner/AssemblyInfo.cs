// The tests reach the planner's bulk split and the absence overview, which are internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("EnterpriseApplications.Tests")]
// 001's update settings page builds its tabs from 004's settings tab, which is internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JobBasedPrgBase")]
