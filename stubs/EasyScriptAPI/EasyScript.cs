// Stand-in for the pad maker's EasyScriptAPI library, which decodes what a keyboard-wedge pad types.
// Only what SignatureDialog calls is here, decoding a keystroke format of this stand-in's own:
//
//   ~            starts a message; then one letter says which:
//   S            a signature: the pad's model name (any characters but '|' and '~'), then '|';
//                then its strokes, each started by '/' and holding points "X,Y;" (X from 0 to
//                239, Y from 0 to 63, the pad's 240 x 64 grid); then '.' ends the signature or '!'
//                cancels it.
//   C            a card swipe: the track data, up to Enter.
//
// Example: ~SPad 1|/10,20;30,40;/50,5;60,6;.
// Anything else throws SignatureInvalidException, and the decoder waits for the next '~'.
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace EasyScriptAPI
{
    public class EasyScript
    {
        private enum State { Idle, Kind, Model, Strokes, Card }

        private readonly List<IEasyScriptEventListener> listeners = new List<IEasyScriptEventListener>();
        private readonly StringBuilder text = new StringBuilder();
        private State state = State.Idle;
        private int? x;
        private bool inStroke;

        public void AddListener(IEasyScriptEventListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(IEasyScriptEventListener listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// Takes the next character the pad typed, and tells the listeners what it completes.
        /// </summary>
        public void Parse(char c)
        {
            try
            {
                Step(c);
            }
            catch (SignatureInvalidException)
            {
                state = State.Idle;
                throw;
            }
        }

        private void Step(char c)
        {
            if (state == State.Idle || state == State.Kind)
            {
                if (state == State.Idle && c == '~')
                    state = State.Kind;
                else if (state == State.Kind && (c == 'S' || c == 'C'))
                    state = c == 'S' ? State.Model : State.Card;
                else
                    throw new SignatureInvalidException("Unexpected '" + c + "' where a message should start");
                text.Length = 0;
                x = null;
                inStroke = false;
            }
            else if (state == State.Model)
            {
                if (c == '~') throw new SignatureInvalidException("The signature's model name was not ended");
                if (c != '|')
                {
                    text.Append(c);
                    return;
                }
                state = State.Strokes;
                SignatureMetaData metadata = new SignatureMetaData(text.ToString());
                text.Length = 0;
                listeners.ForEach(l => l.SignatureMetaData(metadata));
            }
            else if (state == State.Card)
            {
                if (c != '\r')
                {
                    text.Append(c);
                    return;
                }
                state = State.Idle;
                CardSwipe swipe = new CardSwipe(text.ToString());
                listeners.ForEach(l => l.CardSwipe(swipe));
            }
            else if (char.IsDigit(c) && inStroke)
            {
                text.Append(c);
            }
            else if (c == ',' && inStroke && x == null && text.Length > 0)
            {
                x = Number(239);
            }
            else if (c == ';' && x != null && text.Length > 0)
            {
                Coordinate coordinate = new Coordinate(x.Value, Number(63));
                x = null;
                listeners.ForEach(l => l.ReceiveCoordinate(coordinate));
            }
            else if ((c == '/' || c == '.' || c == '!') && x == null && text.Length == 0)
            {
                inStroke = c == '/';
                state = c == '/' ? State.Strokes : State.Idle;
                listeners.ForEach(l =>
                {
                    if (c == '/') l.NewStroke();
                    else if (c == '.') l.EndOfSignature();
                    else l.Cancel();
                });
            }
            else
            {
                throw new SignatureInvalidException("Unexpected '" + c + "' in a signature");
            }
        }

        private int Number(int max)
        {
            int value = int.Parse(text.ToString());
            text.Length = 0;
            if (value > max) throw new SignatureInvalidException(value + " is off the pad's grid");
            return value;
        }

        private static readonly Dictionary<Keys, string> Punctuation = new Dictionary<Keys, string>
        {
            { Keys.Oemcomma, ",<" }, { Keys.OemPeriod, ".>" }, { Keys.OemSemicolon, ";:" }, { Keys.OemQuestion, "/?" },
            { Keys.OemPipe, "\\|" }, { Keys.Oemtilde, "`~" }, { Keys.OemMinus, "-_" }, { Keys.Oemplus, "=+" },
            { Keys.Space, "  " }, { Keys.Enter, "\r\r" }, { Keys.D1, "1!" }, { Keys.D5, "5%" }, { Keys.D6, "6^" },
        };

        /// <summary>
        /// The character a key typed on a US keyboard, or null for a key that types none.
        /// </summary>
        public static char? KeyboardEventToChar(KeyEventArgs e)
        {
            string pair;
            if (Punctuation.TryGetValue(e.KeyCode, out pair))
                return pair[e.Shift ? 1 : 0];
            if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
                return (char)('0' + (e.KeyCode - Keys.D0));
            if (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)
                return (char)('0' + (e.KeyCode - Keys.NumPad0));
            if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z)
                return (char)((e.Shift ? 'A' : 'a') + (e.KeyCode - Keys.A));
            return null;
        }
    }

    /// <summary>
    /// What a keyboard-wedge pad's messages tell.
    /// </summary>
    public interface IEasyScriptEventListener
    {
        void ReceiveCoordinate(Coordinate coordinate);

        void NewStroke();

        void Cancel();

        void EndOfSignature();

        void SignatureMetaData(SignatureMetaData metadata);

        void CardSwipe(CardSwipe swipe);
    }

    /// <summary>
    /// A point on the pad's 240 x 64 grid.
    /// </summary>
    public class Coordinate
    {
        public Coordinate(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }

        public int Y { get; private set; }
    }

    /// <summary>
    /// What a signature message says before its strokes: the pad's model name.
    /// </summary>
    public class SignatureMetaData
    {
        public SignatureMetaData(string model)
        {
            Model = model;
        }

        public string Model { get; private set; }
    }

    /// <summary>
    /// The track data of a card swiped on the pad.
    /// </summary>
    public class CardSwipe
    {
        public CardSwipe(string data)
        {
            Data = data;
        }

        public string Data { get; private set; }
    }

    public class SignatureInvalidException : Exception
    {
        public SignatureInvalidException(string message) : base(message)
        {
        }
    }
}
