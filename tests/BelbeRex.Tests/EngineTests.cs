/*
 * Unit tests that drive engine classes directly, with null graphics, content and sound arguments
 * and no game running. RecordingTask writes its Start, End and OnExiting calls into a list shared
 * with the test, so the order of a task switch can be checked in one place. Step advances a
 * TaskManager by one frame. The TextMessage, ThreadManager, FontDictionary and Scenario tests each
 * build their object, feed it frames or input, and check the counters, memory slots or handler
 * calls that result.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using SymphonyEngine;
using Xunit;

namespace BelbeRex.Tests
{
    /// <summary>
    /// Engine parts that run without a graphics device.
    /// </summary>
    public class EngineTests
    {
        // A task that records its calls and returns what the test sets.
        class RecordingTask : TaskBase
        {
            /// <summary>
            /// Both tasks of a test share one list, so the order of calls across tasks shows in a
            /// single sequence.
            /// </summary>
            public List<string> log;
            public string name;
            /// <summary>
            /// The value the next Update returns; Update resets it to None, so ExitTask or ExitApp
            /// is reported for one frame only.
            /// </summary>
            public TaskReturnVal next = TaskReturnVal.None;

            public RecordingTask(string name, List<string> log)
            {
                this.name = name;
                this.log = log;
            }

            public void Start(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore) { log.Add(name + ".Start"); }
            public void End(GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore) { log.Add(name + ".End"); }
            public TaskReturnVal Update(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore)
            {
                TaskReturnVal retVal = next;
                next = TaskReturnVal.None;
                return retVal;
            }
            public void Draw(GameTime gameTime, GraphicsDeviceManager graphics, ContentManager content, SoundBank soundBank, GameCore gameCore) { }
            public void OnExiting() { log.Add(name + ".OnExiting"); }
        }

        /// <summary>
        /// Passing null for every argument works here because RecordingTask reads none of them.
        /// </summary>
        static TaskManagerReturnVal Step(TaskManager manager)
        {
            return manager.Update(null, null, null, null, null);
        }

        [Fact]
        public void TaskManagerFadesOutEndsStartsAndFadesIn()
        {
            List<string> log = new List<string>();
            RecordingTask first = new RecordingTask("first", log);
            RecordingTask second = new RecordingTask("second", log);
            // With 4 passed here, the traced steps give a fade-out value of 0.25 after one step
            // and the switch on the fifth step.
            TaskManager manager = new TaskManager(null, null, null, null, first, 4);
            Assert.Equal(new[] { "first.Start" }, log);
            Assert.Equal(TaskManagerStatus.FadeIn, manager.GetStatus());
            Assert.Equal(1.0f, manager.GetFadeParam());

            // Five steps take the opening fade-in back to status None and a fade value of 0.
            for (int i = 0; i < 5; i++) Step(manager);
            Assert.Equal(TaskManagerStatus.None, manager.GetStatus());
            Assert.Equal(0.0f, manager.GetFadeParam());

            // The next task is set before the current one asks to exit, but the switch waits until
            // the fade-out has run.
            manager.SetNextTask(second);
            first.next = TaskReturnVal.ExitTask;
            Assert.Equal(TaskManagerReturnVal.None, Step(manager));
            Assert.Equal(TaskManagerStatus.FadeOut, manager.GetStatus());
            Assert.Equal(0.25f, manager.GetFadeParam());
            // After four fade-out steps in all, first has still not been ended.
            for (int i = 0; i < 3; i++) Step(manager);
            Assert.Equal(new[] { "first.Start" }, log);
            // The fifth step ends first and starts second in that order, and a fade-in begins.
            Step(manager);
            Assert.Equal(new[] { "first.Start", "first.End", "second.Start" }, log);
            Assert.Equal(TaskManagerStatus.FadeIn, manager.GetStatus());

            // OnExiting reaches only the current task, which is now second.
            manager.OnExiting();
            Assert.Equal("second.OnExiting", log[log.Count - 1]);
        }

        [Fact]
        public void TaskManagerExitsOnExitAppAndAfterANullNextTask()
        {
            List<string> log = new List<string>();
            RecordingTask task = new RecordingTask("task", log);
            // With 0 passed, the ExitApp result turns into Exit on the very first step.
            TaskManager manager = new TaskManager(null, null, null, null, task, 0);
            task.next = TaskReturnVal.ExitApp;
            Assert.Equal(TaskManagerReturnVal.Exit, Step(manager));

            // ExitTask with no next task leaves a null task, which ends the application.
            manager = new TaskManager(null, null, null, null, task, 0);
            task.next = TaskReturnVal.ExitTask;
            // That first step only ends the task; the following step finds no task and returns
            // Exit.
            Assert.Equal(TaskManagerReturnVal.None, Step(manager));
            Assert.Equal(TaskManagerReturnVal.Exit, Step(manager));
        }

        [Fact]
        public void TextMessageRevealsOneCharacterAFrameAndScrolls()
        {
            // The test treats 2 as the number of lines kept, since a third line drops the first.
            TextMessage message = new TextMessage(2);
            message.Put("abc");
            // The reserved line waits until the current line is fully revealed.
            message.PutReserve("de");
            // Two frames show "ab", so one character is still hidden.
            for (int i = 0; i < 2; i++) message.Update(null);
            Assert.False(message.IsDisplayAll());
            // The third frame shows the last character, and the reserved line comes out.
            message.Update(null);
            Assert.False(message.IsDisplayAll());
            // Two more frames reveal "de": five characters over five frames.
            for (int i = 0; i < 2; i++) message.Update(null);
            Assert.True(message.IsDisplayAll());

            // A third line drops the first one, whose characters leave both counters.
            message.Put("fgh");
            for (int i = 0; i < 3; i++) message.Update(null);
            Assert.True(message.IsDisplayAll());

            message.Clear();
            Assert.True(message.IsDisplayAll());

            // A line dropped while partly shown takes its shown characters with it.
            message = new TextMessage(1);
            // One line kept, so the next Put drops this line after two of its four characters are
            // shown.
            message.Put("abcd");
            for (int i = 0; i < 2; i++) message.Update(null);
            message.Put("e");
            message.Update(null);
            Assert.True(message.IsDisplayAll());
        }

        [Fact]
        public void ThreadManagerHandsAProcessOverAndJoins()
        {
            int processed = 0;
            // Declared before assignment so that the lambda can capture the variable and call back
            // into the manager.
            ThreadManager manager = null;
            manager = new ThreadManager(() =>
            {
                while (true)
                {
                    // Blocks until ProcessStart; the exit flag is checked after waking, so Join
                    // can end the loop.
                    manager.ProcessBegin();
                    if (manager.IsExit()) return;
                    processed++;
                    manager.ProcessEnd();
                }
            });
            manager.SetProcessorAffinity(1);
            manager.Start();

            manager.ProcessStart();
            manager.ProcessJoin();
            // Read only after ProcessJoin returns, which comes after ProcessEnd, so the increment
            // has happened.
            Assert.Equal(1, processed);
            manager.ProcessStart();
            manager.ProcessJoin();
            Assert.Equal(2, processed);

            manager.Join();
            Assert.True(manager.IsExit());
        }

        [Fact]
        public void FontDictionaryFindsKnownCharactersAndMarksUnknownOnes()
        {
            // The value is read as texture id, U and V, in that order, as the assertions below
            // show.
            FontDictionary dictionary = new FontDictionary(new Dictionary<string, string>
            {
                { "あ", "2,40,80" },
            });
            FontDictionaryData data;
            dictionary.GetFontDictionaryData("あ", out data);
            Assert.Equal(2, data.textureID);
            Assert.Equal(40, data.textureU);
            Assert.Equal(80, data.textureV);
            dictionary.GetFontDictionaryData("ん", out data);
            Assert.Equal(-1, data.textureID);
        }

        static ScenarioReturnVal Run(Scenario scenario)
        {
            // Each run gets new input and audio managers, so no button state carries over between
            // runs.
            return scenario.Update(null, null, null, null, null, new InputManager(), new AudioManager());
        }

        [Fact]
        public void ScenarioComputesVariablesJumpsAndWaitsForExpansionCommands()
        {
            // Traced: $1 = 7+5 = 12, $2 = 10, $3 = 70, $4 = 70 / -4 = -17 with truncation toward
            // zero. The jump skips $5. The equal test jumps, so $6 stays 0. notequal and less do
            // not jump and add 1 and 10 to $7. lessequal jumps past $8, and more (12 > 7) jumps
            // past $9. moreequal (7 >= 8) does not jump, so $7 ends at 111. jump,nowhere names no
            // label, yet the run still reaches the expansion command.
            List<string> script = new List<string>
            {
                "set,$0,7",
                "",
                "; 注釈",
                "add,$1,$0,5",
                "sub,$2,$1,2",
                "mul,$3,$2,$0",
                "div,$4,$3,-4",
                "jump,over",
                "set,$5,1",
                "label,over",
                "equal,$0,7,eq",
                "set,$6,1",
                "label,eq",
                "notequal,$0,7,ne",
                "add,$7,$7,1",
                "label,ne",
                "less,$0,7,ls",
                "add,$7,$7,10",
                "label,ls",
                "lessequal,$0,7,le",
                "set,$8,1",
                "label,le",
                "more,$1,$0,mo",
                "set,$9,1",
                "label,mo",
                "moreequal,$0,8,me",
                "add,$7,$7,100",
                "label,me",
                "jump,nowhere",
                "expansioncommand,hold,abc",
                "set,$10,$0",
            };
            Scenario scenario = new Scenario();
            scenario.Initialize(script);
            int calls = 0;
            string seen = null;
            // The handler returns false on its first two calls and true on the third; the script
            // stays on that line until it gets true.
            scenario.SetExpansionCommand((command, param) =>
            {
                calls++;
                seen = command + ":" + param;
                return calls == 3;
            });

            // Blank and unknown lines are passed over: the first run returns.
            Task<ScenarioReturnVal> first = Task.Run(() => Run(scenario));
            Assert.True(first.Wait(30000));
            Assert.Equal(ScenarioReturnVal.None, first.Result);
            Assert.Equal(7, scenario.GetMemoryData(0));
            Assert.Equal(12, scenario.GetMemoryData(1));
            Assert.Equal(10, scenario.GetMemoryData(2));
            Assert.Equal(70, scenario.GetMemoryData(3));
            Assert.Equal(-17, scenario.GetMemoryData(4));
            Assert.Equal(0, scenario.GetMemoryData(5));
            Assert.Equal(0, scenario.GetMemoryData(6));
            Assert.Equal(111, scenario.GetMemoryData(7));
            Assert.Equal(0, scenario.GetMemoryData(8));
            Assert.Equal(0, scenario.GetMemoryData(9));
            Assert.Equal("hold:abc", seen);

            // The handler holds the script until it returns true.
            Assert.Equal(ScenarioReturnVal.None, Run(scenario));
            Assert.Equal(0, scenario.GetMemoryData(10));
            // The third call returns true, $10 takes $0, and the end of the script gives
            // Terminate.
            Assert.Equal(ScenarioReturnVal.Terminate, Run(scenario));
            Assert.Equal(3, calls);
            Assert.Equal(7, scenario.GetMemoryData(10));

            // SetMemoryData returns the slot's previous value.
            Assert.Equal(7, scenario.SetMemoryData(10, 3));
            Assert.Equal(3, scenario.GetMemoryData(10));
        }
    }
}
