// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): game pad states and a scripted pad
// driver. Lines sent with GamePad.Send (from standard input or tests) are played one after
// another, one step of the game at a time.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Xna.Framework.Input
{
    [Flags]
    public enum Buttons
    {
        A = 1,
        B = 2,
        X = 4,
        Y = 8,
        Back = 16,
        Start = 32,
        LeftShoulder = 64,
        RightShoulder = 128,
        DPadUp = 256,
        DPadDown = 512,
        DPadLeft = 1024,
        DPadRight = 2048,
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            Left = leftThumbstick;
            Right = rightThumbstick;
        }

        public Vector2 Left { get; private set; }

        public Vector2 Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            Left = leftTrigger;
            Right = rightTrigger;
        }

        public float Left { get; private set; }

        public float Right { get; private set; }
    }

    /// <summary>A pad's input for one frame; the default value is a disconnected pad.</summary>
    public struct GamePadState
    {
        readonly Buttons buttons;

        /// <summary>A connected pad with the given sticks, triggers and buttons held.</summary>
        public GamePadState(GamePadThumbSticks thumbSticks, GamePadTriggers triggers, params Buttons[] buttons)
        {
            ThumbSticks = thumbSticks;
            Triggers = triggers;
            IsConnected = true;
            this.buttons = 0;
            foreach (Buttons button in buttons)
            {
                this.buttons |= button;
            }
        }

        public bool IsConnected { get; private set; }

        public GamePadThumbSticks ThumbSticks { get; private set; }

        public GamePadTriggers Triggers { get; private set; }

        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }
    }

    /// <summary>
    /// Reads the four pads. Input is a queue of lines, each held for a number of steps:
    /// "wait N", "P connect", "P disconnect", "P Button [N]", "P LeftStick x y [N]",
    /// "P RightStick x y [N]", "P LeftTrigger v [N]", "P RightTrigger v [N]" (P is 1 to 4,
    /// N defaults to 1).
    /// </summary>
    public static class GamePad
    {
        enum Kind
        {
            Wait,
            Connect,
            Disconnect,
            Button,
            LeftStick,
            RightStick,
            LeftTrigger,
            RightTrigger,
        }

        sealed class Line
        {
            public Kind Kind;
            public int Pad;
            public Buttons Button;
            public Vector2 Stick;
            public float Trigger;
            public int Frames;
        }

        sealed class Pad
        {
            public bool Connected;
            public Buttons Buttons;
            public Vector2 LeftStick;
            public Vector2 RightStick;
            public float LeftTrigger;
            public float RightTrigger;
        }

        static readonly object sync = new object();
        static readonly Pad[] pads = { new Pad(), new Pad(), new Pad(), new Pad() };
        static readonly Queue<Line> queue = new Queue<Line>();
        static int framesLeft;
        static bool inputEnded;

        static GamePad()
        {
            Reset();
        }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            lock (sync)
            {
                Pad pad = pads[(int)playerIndex];
                if (!pad.Connected)
                {
                    return new GamePadState();
                }
                // Stick and trigger values are passed on as sent, with no dead zone and no
                // clamping, whereas XNA's GetState(PlayerIndex) applies a dead zone.
                return new GamePadState(
                    new GamePadThumbSticks(pad.LeftStick, pad.RightStick),
                    new GamePadTriggers(pad.LeftTrigger, pad.RightTrigger),
                    pad.Buttons);
            }
        }

        /// <summary>Queues one line of pad input; a line that does not parse is reported and skipped.</summary>
        public static void Send(string line)
        {
            // Send runs on Run()'s reader thread. Parsing happens outside the lock, and only the
            // enqueue shares state with Step.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            Line parsed = Parse(words);
            if (parsed == null)
            {
                Console.Error.WriteLine("pad input skipped, cannot read: " + line.Trim());
                return;
            }
            lock (sync)
            {
                queue.Enqueue(parsed);
            }
        }

        /// <summary>
        /// Called at the start of every game step: once the current line's frames have passed,
        /// releases everything held and takes the next line; then counts this frame.
        /// </summary>
        public static void Step()
        {
            lock (sync)
            {
                // Worked example: "1 A 3" is taken on a step where framesLeft is 0, which sets
                // framesLeft to 3 and counts it down to 2. The next two steps bring it to 0, so A
                // is held for three steps, and the fourth releases it and takes the next line.
                // Connection is never released here.
                if (framesLeft == 0)
                {
                    foreach (Pad pad in pads)
                    {
                        pad.Buttons = 0;
                        pad.LeftStick = Vector2.Zero;
                        pad.RightStick = Vector2.Zero;
                        pad.LeftTrigger = 0f;
                        pad.RightTrigger = 0f;
                    }
                    if (queue.Count > 0)
                    {
                        Line line = queue.Dequeue();
                        Apply(line);
                        framesLeft = line.Frames;
                    }
                }
                if (framesLeft > 0)
                {
                    framesLeft--;
                }
            }
        }

        /// <summary>Back to the start: pad 1 connected, pads 2 to 4 not, nothing held or queued.</summary>
        public static void Reset()
        {
            lock (sync)
            {
                for (int i = 0; i < pads.Length; i++)
                {
                    pads[i] = new Pad();
                }
                pads[0].Connected = true;
                queue.Clear();
                framesLeft = 0;
                inputEnded = false;
            }
        }

        /// <summary>True when no line is queued and none is still being held.</summary>
        internal static bool IsIdle
        {
            get
            {
                lock (sync)
                {
                    return queue.Count == 0 && framesLeft == 0;
                }
            }
        }

        internal static bool InputEnded
        {
            get
            {
                lock (sync)
                {
                    return inputEnded;
                }
            }
        }

        internal static void EndInput()
        {
            lock (sync)
            {
                inputEnded = true;
            }
        }

        static void Apply(Line line)
        {
            if (line.Kind == Kind.Wait)
            {
                return;
            }
            Pad pad = pads[line.Pad];
            switch (line.Kind)
            {
                case Kind.Connect: pad.Connected = true; break;
                case Kind.Disconnect: pad.Connected = false; break;
                // Buttons are OR-ed in, but Step releases everything before each line, so one line
                // holds one button.
                case Kind.Button: pad.Buttons |= line.Button; break;
                case Kind.LeftStick: pad.LeftStick = line.Stick; break;
                case Kind.RightStick: pad.RightStick = line.Stick; break;
                case Kind.LeftTrigger: pad.LeftTrigger = line.Trigger; break;
                case Kind.RightTrigger: pad.RightTrigger = line.Trigger; break;
            }
        }

        static Line Parse(string[] words)
        {
            Line line = new Line();
            line.Frames = 1;
            if (Is(words[0], "wait"))
            {
                line.Kind = Kind.Wait;
                return words.Length == 2 && TryFrames(words[1], out line.Frames) ? line : null;
            }
            int pad;
            if (words.Length < 2 || !int.TryParse(words[0], NumberStyles.None, CultureInfo.InvariantCulture, out pad)
                || pad < 1 || pad > 4)
            {
                return null;
            }
            line.Pad = pad - 1;
            string verb = words[1];
            if (Is(verb, "connect") || Is(verb, "disconnect"))
            {
                line.Kind = Is(verb, "connect") ? Kind.Connect : Kind.Disconnect;
                return words.Length == 2 ? line : null;
            }
            if (Is(verb, "LeftStick") || Is(verb, "RightStick"))
            {
                line.Kind = Is(verb, "LeftStick") ? Kind.LeftStick : Kind.RightStick;
                float x, y;
                if ((words.Length != 4 && words.Length != 5) || !TryNumber(words[2], out x) || !TryNumber(words[3], out y)
                    || (words.Length == 5 && !TryFrames(words[4], out line.Frames)))
                {
                    return null;
                }
                line.Stick = new Vector2(x, y);
                return line;
            }
            if (Is(verb, "LeftTrigger") || Is(verb, "RightTrigger"))
            {
                line.Kind = Is(verb, "LeftTrigger") ? Kind.LeftTrigger : Kind.RightTrigger;
                if ((words.Length != 3 && words.Length != 4) || !TryNumber(words[2], out line.Trigger)
                    || (words.Length == 4 && !TryFrames(words[3], out line.Frames)))
                {
                    return null;
                }
                return line;
            }
            line.Kind = Kind.Button;
            bool known = false;
            // Names match each Buttons member without regard to case, so "1 dpadup" reads as
            // DPadUp. A verb that matches no member, such as "Jump", makes the line unreadable.
            foreach (Buttons button in Enum.GetValues<Buttons>())
            {
                if (Is(verb, button.ToString()))
                {
                    line.Button = button;
                    known = true;
                }
            }
            if (!known || (words.Length != 2 && words.Length != 3)
                || (words.Length == 3 && !TryFrames(words[2], out line.Frames)))
            {
                return null;
            }
            return line;
        }

        static bool Is(string word, string name)
        {
            return string.Equals(word, name, StringComparison.OrdinalIgnoreCase);
        }

        static bool TryFrames(string word, out int frames)
        {
            // NumberStyles.None allows digits only, so a sign or decimal point fails, and frames >
            // 0 rejects "0". For example, "1 A 0" is skipped.
            return int.TryParse(word, NumberStyles.None, CultureInfo.InvariantCulture, out frames) && frames > 0;
        }

        static bool TryNumber(string word, out float value)
        {
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
