// Stand-in for Mono.Android's Android.App.Job (the JobScheduler service) and Java.Lang.Class. The scheduler of
// this process keeps the scheduled jobs by id; as the system would when a job is due, RunPendingJob creates
// the job's service from its ComponentName's class and calls OnStartJob (FormsHost's "job" command).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android.App.Job
{
    public class JobInfo
    {
        JobInfo() { }

        public int Id { get; private set; }
        public ComponentName Service { get; private set; }
        public bool IsPeriodic { get; private set; }
        public long IntervalMillis { get; private set; }
        public bool IsPersisted { get; private set; }

        public class Builder
        {
            readonly JobInfo m_Job = new JobInfo();

            public Builder(int jobId, ComponentName jobService)
            {
                m_Job.Id = jobId;
                m_Job.Service = jobService;
            }

            public Builder SetPeriodic(long intervalMillis)
            {
                m_Job.IsPeriodic = true;
                m_Job.IntervalMillis = intervalMillis;
                return this;
            }

            public Builder SetPersisted(bool isPersisted)
            {
                m_Job.IsPersisted = isPersisted;
                return this;
            }

            public JobInfo Build() => (JobInfo)m_Job.MemberwiseClone();
        }
    }

    public class JobParameters
    {
        internal readonly TaskCompletionSource<bool> m_Finished = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal JobParameters(int jobId) { JobId = jobId; }

        public int JobId { get; }
    }

    public abstract class JobService : Service
    {
        /// <summary>True when the work goes on after returning; it then ends with JobFinished.</summary>
        public abstract bool OnStartJob(JobParameters jobParams);

        public void JobFinished(JobParameters jobParams, bool wantsReschedule) => jobParams.m_Finished.TrySetResult(wantsReschedule);
    }

    public class JobScheduler
    {
        public const int ResultFailure = 0;
        public const int ResultSuccess = 1;

        internal static readonly JobScheduler Instance = new JobScheduler();
        static readonly SortedDictionary<int, JobInfo> m_Jobs = new SortedDictionary<int, JobInfo>();

        JobScheduler() { }

        /// <summary>A job with the same id is replaced.</summary>
        public int Schedule(JobInfo job)
        {
            lock (m_Jobs)
                m_Jobs[job.Id] = job;
            return ResultSuccess;
        }

        public void Cancel(int jobId)
        {
            lock (m_Jobs)
                m_Jobs.Remove(jobId);
        }

        public IList<JobInfo> AllPendingJobs
        {
            get { lock (m_Jobs) return m_Jobs.Values.ToList(); }
        }

        /// <summary>
        /// Runs the pending job with the lowest id now: a new instance of its service gets OnStartJob. The task ends
        /// when the job is finished (at once when OnStartJob returns false); null when no job is scheduled.
        /// </summary>
        public static Task RunPendingJob()
        {
            JobInfo job = Instance.AllPendingJobs.FirstOrDefault();
            if (job == null)
                return null;
            var service = (JobService)Activator.CreateInstance(job.Service.m_Class.m_Type);
            var parameters = new JobParameters(job.Id);
            if (!service.OnStartJob(parameters))
                parameters.m_Finished.TrySetResult(false);
            return parameters.m_Finished.Task;
        }
    }
}

namespace Java.Lang
{
    public class Class
    {
        internal readonly Type m_Type;

        Class(Type type) { m_Type = type; }

        public static Class FromType(Type type) => new Class(type);

        public string Name => m_Type.FullName;
    }
}
