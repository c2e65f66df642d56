/*
 * Runs registered methods repeatedly on intervals of whole seconds, driven by one coroutine that
 * ticks once per real-time second. Each ScheduleMethod is wrapped in a ScheduleController that
 * counts ticks and invokes the method when the count reaches the interval read from its Ref, so
 * interval changes apply while it runs. Subscribing runs the method once straight away, if the SDK
 * has started, before it joins the tick loop, either at once or after a delay. Disposing a
 * controller stops it and the next tick removes it from the list; Dispose stops the coroutine and
 * disposes every controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRAVETIA
{
    internal class Scheduler : IDisposable
    {
        /// <summary>
        /// Holds active and just-disposed controllers; entries are removed only by the executer
        /// loop and by Dispose.
        /// </summary>
        private List<ScheduleController> scheduleControllers;

        private Coroutine executer;

        internal Scheduler()
        {
            scheduleControllers = new List<ScheduleController>();
            // Unity runs the coroutine up to its first yield inside StartCoroutine, so Executing
            // is already true when the constructor returns.
            executer = CytaTo.Instance.StartCoroutine(ScheduleExecuter());
        }

        //Controlls
        internal bool Executing { get; private set; }

        public void Dispose()
        {
            // Executing is also cleared by hand, because stopping the coroutine never lets its
            // loop exit normally, and SuscribeMethodToScheduler rejects new methods while this
            // flag is false.
            CytaTo.Instance.StopCoroutine(executer);
            Executing = false;

            for (int i = 0; i < scheduleControllers.Count; i++)
            {
                scheduleControllers[i].Dispose();
            }
            scheduleControllers.Clear();
            GC.SuppressFinalize(this);
        }

        internal void SuscribeMethodToScheduler(ScheduleMethod methodToSchedule, int delaySeconds)
        {
            // Passes whenever the method delegate is set; when the scheduler is not executing, the
            // request falls through and is rejected below.
            if (ValidScheduleMethod(methodToSchedule) || methodToSchedule.method != null)
            {
                if (Executing)
                {
                    // Duplicates are found by delegate equality, so the same method on the same
                    // target cannot be scheduled twice; the duplicate ScheduleMethod is not
                    // disposed.
                    if (!IsScheduled(methodToSchedule.method))
                    {
                        // Example: a delay of 5 waits five real-time seconds, checks again for a
                        // duplicate, then runs and schedules the method; a delay of 0 or less
                        // schedules it at once.
                        if (delaySeconds > 0)
                        {
                            CytaTo.Instance.StartCoroutine(DelayMethodExecutionAndSchedule(methodToSchedule, delaySeconds));
                        }
                        else
                        {
                            InitiateAndScheduleMethod(methodToSchedule);
                        }
                    }
                    else
                    {
                        Logger.LogDebug("Scheduler.SuscribeMethodToScheduler: The method to be scheduled was rejected because is already scheduled");
                    }
                    return;
                }
            }

            if (!Executing)
            {
                Logger.LogDebug("Scheduler.SuscribeMethodToScheduler: Scheduler is not running.");
            }
            else
            {
                Logger.LogDebug("Scheduler.SuscribeMethodToScheduler: The method to be scheduled was rejected because is not valid");
            }
            // A rejected ScheduleMethod is disposed, which clears its delegates, so callers must
            // not reuse it.
            methodToSchedule.Dispose();

        }

        internal void UnsuscribeMethodFromScheduler(Action method)
        {
            var schController = GetScheduleControllerFromScheduler(method);
            if (schController != null)
            {
                // Disposing nulls the ScheduleMethod's delegate, so IsScheduled reports false at
                // once, although the executer removes the controller only on its next tick.
                schController.Dispose();
            }
            else
            {
                Logger.LogDebug("Scheduler.UnsuscribeMethodFromScheduler: The method " + method.Method.Name + " is not scheduled.");
            }
        }

        internal bool ValidScheduleMethod(ScheduleMethod scheduleMethod)
        {
            if (scheduleMethod.method == null)
            {
                Logger.LogDebug("Scheduler.ValidScheduleMethod: The ScheduleMethod is not valid because it doesn't has a method");
                return false;
            }

            // Reads the Ref getter, so validity depends on the interval at the moment of
            // subscription.
            if (scheduleMethod.refToSchedulesSeconds.Value <= 0)
            {
                Logger.LogDebug("Scheduler.ValidScheduleMethod: The ScheduleMethod " + scheduleMethod.method.Method.Name + " is not valid because the schedule time " + scheduleMethod.refToSchedulesSeconds.Value + " is lower than 0");
                return false;
            }

            return true;
        }

        internal bool IsScheduled(Action method)
        {
            var schController = GetScheduleControllerFromScheduler(method);
            if (schController != null)
            {
                return true;
            }
            return false;
        }

        private IEnumerator ScheduleExecuter()
        {
            List<ScheduleController> disposableScheduleControllers = new List<ScheduleController>();

            Executing = true;
            while (Executing)
            {
                // Uses a real-time wait, so ticks keep coming once per second whatever
                // Time.timeScale is.
                yield return new WaitForSecondsRealtime(1.0f);

                // Iterates a copy, so scheduled methods may subscribe or unsubscribe during the
                // pass without breaking the enumeration.
                foreach (ScheduleController schedule in scheduleControllers.ToArray())
                {
                    if (!schedule.Disposed)
                    {
                        if (!schedule.Blocked)
                        {
                            schedule.UpdateSchedule();
                        }
                        else
                        {
                            // A blocked controller counts no ticks; it is only checked for a
                            // positive interval so that it can resume.
                            schedule.UpdateStatusBlocked();
                        }
                    }
                    else
                    {
                        Logger.LogDebug("Scheduler.ScheduleExecuter: The method " + schedule.ScheduleMethod.method?.Method.Name + " it will be removed from scheduled.");
                        disposableScheduleControllers.Add(schedule);
                    }
                }

                if (disposableScheduleControllers.Count > 0)
                {
                    // Removal waits until the pass is over; Dispose then runs again on these
                    // already disposed controllers, which repeats its log and field resets.
                    foreach (ScheduleController schController in disposableScheduleControllers)
                    {
                        scheduleControllers.Remove(schController);
                        schController.Dispose();
                    }
                    disposableScheduleControllers.Clear();
                }
            }
        }

        private IEnumerator DelayMethodExecutionAndSchedule(ScheduleMethod delayedMethod, int delaySeconds)
        {
            yield return new WaitForSecondsRealtime(delaySeconds);
            // Checks again because the same method may have been scheduled during the delay.
            if (!IsScheduled(delayedMethod.method))
            {
                InitiateAndScheduleMethod(delayedMethod);
            }
        }

        private void InitiateAndScheduleMethod(ScheduleMethod methodToSchedule)
        {
            if (Executing)
            {
                if (CytaTo.Instance.SdkStarted)
                {
                    // The first run happens here rather than after one interval; the new
                    // controller starts at 0, so the second run comes one full interval later.
                    methodToSchedule.method();
                }
                else
                {
                    Logger.LogDebug("Scheduler.InitiateAndScheduleMethod: The method " + methodToSchedule.method.Method.Name + " has not been executed from start because SDK has not started yet.");
                }
                // Added even when the SDK had not started, so the method still runs on its
                // interval from then on.
                scheduleControllers.Add(new ScheduleController(methodToSchedule));
                Logger.LogDebug("Scheduler.InitiateAndScheduleMethod: The method " + methodToSchedule.method.Method.Name + " has been scheduled.");
            }
        }

        /// <summary>
        /// Linear search by delegate equality; a disposed controller never matches because its
        /// delegate is null.
        /// </summary>
        private ScheduleController GetScheduleControllerFromScheduler(Action method)
        {
            foreach (ScheduleController scheduledController in scheduleControllers)
            {
                if (scheduledController.ScheduleMethod.method == method)
                {
                    return scheduledController;
                }
            }
            return null;
        }

        /// <summary>
        /// Per-method tick counter with blocked and disposed states. Disposal releases the wrapped
        /// ScheduleMethod, and its null delegate then lets the executer and the lookups treat the
        /// controller as finished.
        /// </summary>
        private class ScheduleController : IDisposable
        {
            internal ScheduleController(ScheduleMethod sm)
            {
                scheduledMethod = sm;
                chronometer = 0;
                blocked = false;
                disposed = false;
            }

            internal ScheduleMethod ScheduleMethod => scheduledMethod;

            internal bool Blocked => blocked;

            internal bool Disposed => disposed;

            internal void UpdateSchedule()
            {
                if (!blocked)
                {
                    // Example: with an interval of 3, the method runs on the third, sixth and
                    // ninth tick after scheduling, and chronometer returns to 0 after each run.
                    chronometer++;

                    if (ScheduleMethod.method != null)
                    {
                        if (scheduledMethod.refToSchedulesSeconds.Value > 0)
                        {
                            if (chronometer >= scheduledMethod.refToSchedulesSeconds.Value)
                            {
                                Logger.LogDebug("ScheduleController.UpdateSchedule: Executed the method " + scheduledMethod.method.Method.Name + " prepared to execute each " + scheduledMethod.refToSchedulesSeconds.Value);
                                scheduledMethod.method();
                                chronometer = 0;
                            }
                        }
                        else
                        {
                            Logger.LogInfo("ScheduleController.UpdateSchedule: The scheduled time of the method " + scheduledMethod.method.Method.Name + " is 0 or lower.\n This method has been blocked.");
                            // Blocking keeps chronometer at its current value, so counting resumes
                            // from there once UpdateStatusBlocked sees a positive interval.
                            blocked = true;
                        }
                    }
                    else
                    {
                        Logger.LogInfo("SchedulerController.UpdateSchedule: An unknown ScheduleMethod has been unexpectedly disposed.\nProceding to dispose this ScheduleController.");
                        // Covers a ScheduleMethod disposed elsewhere; the executer removes this
                        // controller on its next pass.
                        this.Dispose();
                    }
                }
            }

            internal void UpdateStatusBlocked()
            {
                if (scheduledMethod.refToSchedulesSeconds.Value > 0)
                {
                    blocked = false;
                    Logger.LogDebug("ScheduleController.UpdateStatusBlocked: The scheduled method " + scheduledMethod.method.Method.Name + " has been unblocked.");
                }
            }

            public void Dispose()
            {
                Logger.LogDebug("ScheduleController.Dispose: The scheduled method " + scheduledMethod.method?.Method.Name + " is disposed.");
                scheduledMethod.Dispose();
                chronometer = 0;
                // Setting blocked and disposed together stops UpdateSchedule from counting and
                // tells the executer to remove the controller.
                blocked = true;
                disposed = true;
                GC.SuppressFinalize(this);
            }

            private ScheduleMethod scheduledMethod;

            private int chronometer;

            private bool blocked;

            private bool disposed;
        }
    }
}
