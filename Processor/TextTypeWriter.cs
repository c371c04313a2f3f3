/*
 * Types text on a dedicated background thread. PushText queues a task stamped with the current
 * cancel generation; the thread takes tasks in order, turns each into backspaces followed by the
 * text, and sends them through SendInput. CancelPrint bumps the generation, so queued tasks that
 * have not begun sending are dropped. Start must come before any task is consumed, and Stop
 * interrupts and joins the thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using DictationUtils;
using log4net;
using WinApiHelper;

namespace Processor
{
    internal sealed class TextTypeWriter
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TextTypeWriter));

        /// <summary>
        /// One queued typing request: PushText's arguments plus the generation at queue time.
        /// </summary>
        private class TypewriterTask
        {
            public int backspaceCount;
            public string text;
            public int positionForHook;
            public IntPtr currentWindowHandle;
            public Queue<CommandEntry> commandsForStep2;
            public long counter;
        }

        private readonly BlockingCollection<TypewriterTask> queue = new BlockingCollection<TypewriterTask>();
        private readonly Thread thread;
        /// <summary>
        /// Cancel generation. It is read and bumped with Interlocked because PushText and
        /// CancelPrint may run on threads other than the worker.
        /// </summary>
        private long counter;

        public TextTypeWriter()
        {
            thread = new Thread(ThreadProc);
        }

        public void Start()
        {
            thread.Start();
        }

        /// <summary>
        /// Interrupt raises ThreadInterruptedException in the worker when it blocks in Take, and
        /// ThreadProc treats that as a normal stop; tasks still queued are never typed.
        /// </summary>
        public void Stop()
        {
            thread.Interrupt();
            thread.Join();
        }

        public void CancelPrint()
        {
            Interlocked.Increment(ref counter);
        }

        public void PushText(int backspaceCount, string text, int positionForHook, IntPtr currentWindowHandle, Queue<CommandEntry> commandsForStep2)
        {
            var task = new TypewriterTask();
            task.backspaceCount = backspaceCount;
            task.text = text;
            task.positionForHook = positionForHook;
            task.currentWindowHandle = currentWindowHandle;
            task.commandsForStep2 = commandsForStep2;
            // If the counter is 3 here and CancelPrint then makes it 4, this task is skipped.
            task.counter = Interlocked.Read(ref counter);
            queue.Add(task);
        }

        private void ThreadProc(object obj)
        {
            try
            {
                while (true)
                {
                    TypewriterTask task = queue.Take();

                    if (Interlocked.Read(ref counter) != task.counter) continue;

                    TypeText(task.backspaceCount, task.text, task.positionForHook, task.currentWindowHandle, task.commandsForStep2, task.counter);
                }
            }
            catch (Exception e)
            {
                // An interrupt from Stop ends the loop quietly; any other exception is fatal and
                // goes to BugReporter.Terminate.
                if (e is ThreadInterruptedException || e is ThreadAbortException)
                {
                    log.Debug("ThreadProc interrupted");
                }
                else
                {
                    log.Fatal("ThreadProc", e);
                    BugReporter.Instance.Terminate(e);
                }
            }
            log.Info("ThreadProc stopped");
        }

        private void TypeText(int backspaceCount, string text, int positionForHook, IntPtr currentWindowHandle, Queue<CommandEntry> commandsForStep2, long taskCounter)
        {
            log.DebugFormat("typeText: backspaceCount = {0} positionForHook = {1} text = '{2}'", backspaceCount, positionForHook, text);

            List<Win32Api.Input> list = new List<Win32Api.Input>();
            list.AddRange(Win32Api.GetVk(Win32Api.Vk.VK_BACK, backspaceCount));
            // The pilcrow is sent as an Enter key press; every other character is sent as Unicode
            // input.
            for (int i = 0; i < text.Length; i++)
            {
                if (!text[i].Equals('¶'))
                {
                    list.AddRange(Win32Api.GetUnicode(text[i]));
                }
                else
                {
                    list.AddRange(Win32Api.GetVk(Win32Api.Vk.VK_RETURN, 1));
                }
            }
            // Checked again after the input list is built, so a cancel that came during
            // preparation still stops the typing; once sending has begun it is not checked.
            if (Interlocked.Read(ref counter) != taskCounter) return;

            // SendInput can inject fewer events than asked for: with 10 inputs and 6 typed, the 6
            // are removed and 4 are sent again.
            while (list.Count > 0)
            {
                uint numberOfInputsTyped = Win32Api.SendInput((uint)list.Count, list.ToArray(), Marshal.SizeOf(typeof(Win32Api.Input)));
                log.DebugFormat("Typed {0} of {1}", numberOfInputsTyped, list.Count);
                if (numberOfInputsTyped == 0)
                {
                    // ввод заблокирован (например, окно с более высокими правами): текст не набран
                    log.ErrorFormat("SendInput blocked, {0} inputs are not typed", list.Count);
                    break;
                }
                list.RemoveRange(0, (int)numberOfInputsTyped);
            }
        }
    }
}
