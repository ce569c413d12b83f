namespace SymphonyEngine
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    /// <summary>
    /// Task manager.
    /// </summary>
    public class TaskManager
    {
        /// <summary>
        /// Task current.
        /// </summary>
        private TaskBase taskCurrent = null;

        /// <summary>
        /// Task next.
        /// </summary>
        private TaskBase taskNext = null;

        /// <summary>
        /// Task status.
        /// </summary>
        private TaskManagerStatus status;

        /// <summary>
        /// Fade frame.
        /// </summary>
        private int fadeFrame = 0;

        /// <summary>
        /// Fade frame cnt.
        /// </summary>
        private int fadeFrameCnt = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskManager"/> class.
        /// </summary>
        /// <param name='graphics'>
        /// Graphics.
        /// </param>
        /// <param name='content'>
        /// Content.
        /// </param>
        /// <param name='soundBank'>
        /// Sound bank.
        /// </param>
        /// <param name='gameCore'>
        /// Game core.
        /// </param>
        /// <param name='taskBoot'>
        /// Task boot.
        /// </param>
        /// <param name='fadeFrame'>
        /// Fade frame.
        /// </param>
        public TaskManager(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore, TaskBase taskBoot, int fadeFrame)
        {
            // The manager starts in FadeIn with the counter at 0, so the boot task fades in over
            // fadeFrame + 1 updates.
            this.taskCurrent = taskBoot;
            this.status = TaskManagerStatus.FadeIn;
            this.fadeFrame = fadeFrame;

            if (taskBoot != null)
            {
                taskBoot.Start(graphics, content, soundBank, gameCore);
            }
        }

        /// <summary>
        /// Update the specified gameTime, graphics, content, soundBank and gameCore.
        /// </summary>
        /// <param name='gameTime'>
        /// Game time.
        /// </param>
        /// <param name='graphics'>
        /// Graphics.
        /// </param>
        /// <param name='content'>
        /// Content.
        /// </param>
        /// <param name='soundBank'>
        /// Sound bank.
        /// </param>
        /// <param name='gameCore'>
        /// Game core.
        /// </param>
        public TaskManagerReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            TaskReturnVal retVal;
            if (this.taskCurrent != null)
            {
                // A null current task is treated as ExitApp. This covers the case where a fade-out
                // finished with no next task set.
                retVal = this.taskCurrent.Update(gameTime, graphics, content, soundBank, gameCore);
            }
            else
            {
                retVal = TaskReturnVal.ExitApp;
            }
            if (retVal == TaskReturnVal.ExitTask)
            {
                // An exit request during fade-in starts the fade-out at the matching brightness.
                // For example, with fadeFrame 30 and count 10 (fade parameter 0.67), the counter
                // becomes 20 and the fade-out reports 20/30.
                if (this.status == TaskManagerStatus.FadeIn)
                {
                    // The counter is above fadeFrame only when fadeFrame was lowered through
                    // SetFadeFrame during a fade. In that case the fade-out restarts from 0.
                    if (this.fadeFrameCnt > this.fadeFrame)
                    {
                        this.fadeFrameCnt = 0;
                    }
                    else
                    {
                        this.fadeFrameCnt = this.fadeFrame - this.fadeFrameCnt;
                    }
                }
                else
                {
                    this.fadeFrameCnt = 0;
                }
                // Reporting ExitTask again on later frames re-enters this block. That resets a
                // running fade-out to 0, so the fade-out completes only once the task stops asking
                // to exit.
                this.status = TaskManagerStatus.FadeOut;
            }
            if (this.status == TaskManagerStatus.FadeIn)
            {
                // A fadeFrame lowered below the current count through SetFadeFrame ends the fade
                // at once.
                if (this.fadeFrameCnt >= this.fadeFrame)
                {
                    this.fadeFrameCnt = 0;
                    this.status = TaskManagerStatus.None;
                }
                else
                {
                    this.fadeFrameCnt++;
                }
            }
            else if (this.status == TaskManagerStatus.FadeOut)
            {
                if (this.fadeFrameCnt >= this.fadeFrame)
                {
                    // The old task ends before the next one starts. The swap happens at full fade,
                    // with a parameter of 1, so neither screen is visible at that moment.
                    this.taskCurrent.End(graphics, content, soundBank, gameCore);
                    if (this.taskNext != null)
                    {
                        this.taskNext.Start(graphics, content, soundBank, gameCore);
                    }

                    // taskNext is consumed here. Unless SetNextTask is called again, the next exit
                    // leads to a null task and then to the app exit.
                    this.taskCurrent = this.taskNext;
                    this.taskNext = null;
                    this.status = TaskManagerStatus.FadeIn;
                    this.fadeFrameCnt = 0;
                }
                else
                {
                    this.fadeFrameCnt++;
                }
            }
        
            // Only the task's own ExitApp, or a null task, ends the application. ExitTask only
            // switches screens.
            if (retVal == TaskReturnVal.ExitApp)
            {
                return TaskManagerReturnVal.Exit;
            }
            else
            {
                return TaskManagerReturnVal.None;
            }
        }

        /// <summary>
        /// Draw the specified gameTime, graphics, content, soundBank and gameCore.
        /// </summary>
        /// <param name='gameTime'>
        /// Game time.
        /// </param>
        /// <param name='graphics'>
        /// Graphics.
        /// </param>
        /// <param name='content'>
        /// Content.
        /// </param>
        /// <param name='soundBank'>
        /// Sound bank.
        /// </param>
        /// <param name='gameCore'>
        /// Game core.
        /// </param>
        public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
        {
            if (this.taskCurrent != null)
            {
                this.taskCurrent.Draw(gameTime, graphics, content, soundBank, gameCore);
            }
        }

        /// <summary>
        /// Raises the exiting event.
        /// </summary>
        public void OnExiting()
        {
            if (this.taskCurrent != null)
            {
                this.taskCurrent.OnExiting();
            }
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns>
        /// The status.
        /// </returns>
        public TaskManagerStatus GetStatus()
        {
            return this.status;
        }

        /// <summary>
        /// フェード用のパラメータを返す.
        /// </summary>
        /// <returns>
        /// The fade param.
        /// </returns>
        public float GetFadeParam()
        {
            // The fade parameter is 0 when no fade is running and 1 when the screen is fully
            // faded. With fadeFrame 30 and a count of 15, it is 0.5 in both directions.
            if (this.status == TaskManagerStatus.None)
            {
                return 0.0f;
            }
            else
            {
                // A fadeFrame of 0 returns 0 here to avoid dividing by zero. Transitions then
                // complete in one update and never show a fade.
                if (this.fadeFrame == 0)
                {
                    return 0.0f;
                }
                else
                {
                    float retVal = 0.0f;
                    if (this.status == TaskManagerStatus.FadeIn)
                    {
                        retVal = 1.0f - (float)this.fadeFrameCnt / (float)this.fadeFrame;
                    }
                    else
                    {
                        retVal = (float)this.fadeFrameCnt / (float)this.fadeFrame;
                    }
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Sets the next task.
        /// </summary>
        /// <param name='taskNext'>
        /// Task next.
        /// </param>
        public void SetNextTask(TaskBase taskNext)
        {
            // The next task only takes effect when the current task returns ExitTask and the
            // fade-out finishes.
            this.taskNext = taskNext;
        }

        /// <summary>
        /// Sets the fade frame.
        /// </summary>
        /// <param name='fadeFrame'>
        /// Fade frame.
        /// </param>
        public void SetFadeFrame(int fadeFrame)
        {
            // A new length applied during a fade changes the ratio at once; a counter left above
            // the new length ends the fade on the next update.
            this.fadeFrame = fadeFrame;
        }
    }
}
