/*
 * Saves and loads runs as XML files in a "recordings" folder relative to the working directory,
 * and defines the compact per-tick controller format inside them. Each RecordingInput packs into
 * six bytes: one byte for each of four stick axes, then a 16-bit flag word for buttons.
 * RecordingData exposes its input list to XML only through inputsString, which joins every input's
 * six bytes and passes them through PModUtil's string encoding; loading runs the same path in
 * reverse. Read failures are logged and return null instead of throwing.
 */
using PMod.Debug;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace PMod.Recording {
    /// <summary>
    /// Creating the serializer once lets both reading and writing share it.
    /// </summary>
    class RecordingFileManager : SingletonMonoBehaviour<RecordingFileManager> {

        public const string RECORDING_DIR = "recordings";
        XmlSerializer recordingSerializer;

        // public because this is just used for development for testing/comparing recordings and changes
        public RecordingData testRecording;

        /// <summary>
        /// Makes sure the folder exists before anything reads or writes it, then tries to load
        /// test.xml; if that file is missing or invalid, testRecording is null.
        /// </summary>
        public RecordingFileManager() {
            recordingSerializer = new XmlSerializer(typeof(RecordingData));
            if (!Directory.Exists(RECORDING_DIR)) Directory.CreateDirectory(RECORDING_DIR);

            testRecording = ReadRecording(Path.Combine(RECORDING_DIR, "test.xml"));
        }

        /// <summary>
        /// append is false, so a file with the same name is overwritten. Because the name has only
        /// minute resolution, two saves of the same run within one minute go to a single file.
        /// </summary>
        public void WriteRecording (RecordingData recording) {
            var recordingFilePath = Path.Combine(RECORDING_DIR, RecordingFileName(recording));
            using (var stream = new StreamWriter(recordingFilePath, false)) {
                recordingSerializer.Serialize(stream, recording);
            }
        }

        /// <summary>
        /// Every exception, including a missing file or malformed XML, is logged with the path and
        /// turned into a null return, so callers must check for null.
        /// </summary>
        public RecordingData ReadRecording (string recordingFilePath) {
            try {
                using (var stream = new StreamReader(recordingFilePath)) {
                    return (RecordingData)recordingSerializer.Deserialize(stream);
                }
            } catch (Exception ex) {
                DebugUtil.DebugLog($"error reading recording file '{recordingFilePath}':\n\n{ex}");
            }
            return null;
        }

        /// <summary>
        /// Returns paths joined with the folder name, such as recordings/x.xml, and includes every
        /// file there, not only XML files.
        /// </summary>
        public string[] RecordingFileList () {
            var files = Directory.GetFiles(RECORDING_DIR);
            return files;
        }

        /// <summary>
        /// The name is the run's local name followed by a local-time stamp in
        /// year-month-day_hour-minute form in parentheses. Characters not allowed in file names are
        /// removed from the whole string, stamp included.
        /// </summary>
        string RecordingFileName (RecordingData recording) {
            var runFilename = PModStrings.GetLocalRunIDName(recording.runId);
            var date = DateTime.Now.ToString("yyyy-MM-dd_HH-mm");
            var filename = PModUtil.RemoveIllegalFileNameChars($"{runFilename} ({date}).xml");
            return filename;
        }
    }

    /// <summary>
    /// Stick axes are stored as one byte each. l3 and r3 belong here, but they are saved in
    /// RecordingInput's shared flag word.
    /// </summary>
    public struct AnalogInput {
        public byte lsX;
        public byte lsY;
        public byte rsX;
        public byte rsY;
        public bool l3;
        public bool r3;

        public bool l3Press;
        public bool r3Press;

        public AnalogInput(byte lsX, byte lsY, byte rsX, byte rsY,
                            bool l3, bool r3, bool l3Press, bool r3Press) {
            this.lsX = lsX;
            this.lsY = lsY;
            this.rsX = rsX;
            this.rsY = rsY;
            this.l3 = l3;
            this.r3 = r3;
            this.l3Press = l3Press;
            this.r3Press = r3Press;
        }

        /// <summary>
        /// Shows only the four stick axes; the stick-click flags are left out.
        /// </summary>
        public override string ToString() {
            return $"l=({lsX},{lsY}) r=({rsX},{rsY})";
        }

        /// <summary>
        /// Compares all eight fields. GetType rules out boxed values of other types before the
        /// unboxing cast.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null || this.GetType() != obj.GetType()) {
                return false;
            }

            AnalogInput a2 = (AnalogInput)obj;
            return (this.lsX == a2.lsX) && (this.lsY == a2.lsY)
                && (this.rsX == a2.rsX) && (this.rsY == a2.rsY)
                && (this.l3 == a2.l3) && (this.r3 == a2.r3)
                && (this.l3Press == a2.l3Press) && (this.r3Press == a2.r3Press);
        }
    }

    /// <summary>
    /// The plain fields hold the held state, and the Press fields hold a separate per-button flag;
    /// b is a single extra button.
    /// </summary>
    public struct TriggerInput {
        public bool l1, l2, r1, r2; // pressed
        public bool l1Press, l2Press, r1Press, r2Press;
        public bool b;

        public const int BYTES = 2;

        /// <summary>
        /// Parameters ending in Down fill the held fields, and those ending in IsDown fill the
        /// Press fields.
        /// </summary>
        public TriggerInput(bool triggerLeft1Down, bool triggerLeft2Down, bool triggerRight1Down, bool triggerRight2Down,
                bool triggerLeft1IsDown, bool triggerLeft2IsDown, bool triggerRight1IsDown, bool triggerRight2IsDown,
                bool triggerBDown) {
            this.l1 = triggerLeft1Down;
            this.l2 = triggerLeft2Down;
            this.r1 = triggerRight1Down;
            this.r2 = triggerRight2Down;

            this.l1Press = triggerLeft1IsDown;
            this.l2Press = triggerLeft2IsDown;
            this.r1Press = triggerRight1IsDown;
            this.r2Press = triggerRight2IsDown;

            this.b = triggerBDown;
        }

        public override string ToString() {
            // Copies the struct into a local, because a local function inside a struct cannot
            // capture this.
            var self = this;
            return string.Join(",", triggerStrings().ToArray());

            // Lists set flags in a fixed order. For example, l1 with r2Press gives "l1,r2_down". b
            // is never listed, and no flags give an empty string.
            List<string> triggerStrings() {
                var ts = new List<string>();
                if (self.l1) ts.Add("l1");
                if (self.l2) ts.Add("l2");
                if (self.r1) ts.Add("r1");
                if (self.r2) ts.Add("r2");
                if (self.l1Press) ts.Add("l1_down");
                if (self.l2Press) ts.Add("l2_down");
                if (self.r1Press) ts.Add("r1_down");
                if (self.r2Press) ts.Add("r2_down");
                return ts;
            }
        }

        /// <summary>
        /// Compares all nine button fields.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null || this.GetType() != obj.GetType()) {
                return false;
            }

            TriggerInput t2 = (TriggerInput)obj;
            return (this.l1 == t2.l1) && (this.l2 == t2.l2) && (this.r1 == t2.r1) && (this.r2 == t2.r2)
                && (this.l1Press == t2.l1Press) && (this.l2Press == t2.l2Press) && (this.r1Press == t2.r1Press) && (this.r2Press == t2.r2Press)
                && (this.b == t2.b);
        }
    }

    public struct RecordingInput {
        public AnalogInput analog;
        public TriggerInput trigger;
        /// <summary>
        /// Filled in while recording and used during playback, but not part of the six-byte packing
        /// or of Equals.
        /// </summary>
        public int gameTime;

        /// <summary>
        /// Four stick bytes plus the two-byte flag word from OFFSETS.FLAGS.
        /// </summary>
        public const int WIDTH = 6;

        /// <summary>
        /// One bit per button. For example, L1 with R1_PRESS and B packs to 0x0001 | 0x0020 |
        /// 0x1000 = 0x1021.
        /// </summary>
        enum FLAGS {
            L1 = 0x0001, L1_PRESS = 0x0002,
            L2 = 0x0004, L2_PRESS = 0x0008,
            R1 = 0x0010, R1_PRESS = 0x0020,
            R2 = 0x0040, R2_PRESS = 0x0080,
            L3 = 0x0100, L3_PRESS = 0x0200,
            R3 = 0x0400, R3_PRESS = 0x0800,
            B = 0x1000,
        }

        /// <summary>
        /// Byte positions within one packed six-byte input.
        /// </summary>
        enum OFFSETS {
            LSX = 0,
            LSY = 1,
            RSX = 2,
            RSY = 3,
            FLAGS = 4, // length short
        }

        /// <summary>
        /// Combines trigger and stick-click booleans into one word. All bits sit below 0x8000, so
        /// the short stays positive.
        /// </summary>
        public short FlagsToShort () {
            short bytes = 0x0000;
            if (trigger.l1) bytes |= (short)FLAGS.L1;
            if (trigger.l1Press) bytes |= (short)FLAGS.L1_PRESS;
            if (trigger.l2) bytes |= (short)FLAGS.L2;
            if (trigger.l2Press) bytes |= (short)FLAGS.L2_PRESS;
            if (trigger.r1) bytes |= (short)FLAGS.R1;
            if (trigger.r1Press) bytes |= (short)FLAGS.R1_PRESS;
            if (trigger.r2) bytes |= (short)FLAGS.R2;
            if (trigger.r2Press) bytes |= (short)FLAGS.R2_PRESS;
            if (analog.l3) bytes |= (short)FLAGS.L3;
            if (analog.l3Press) bytes |= (short)FLAGS.L3_PRESS;
            if (analog.r3) bytes |= (short)FLAGS.R3;
            if (analog.r3Press) bytes |= (short)FLAGS.R3_PRESS;
            if (trigger.b) bytes |= (short)FLAGS.B;
            return bytes;
        }

        public byte[] ToBinary() {
            var bytes = new byte[6];
            bytes[(int)OFFSETS.LSX] = analog.lsX;
            bytes[(int)OFFSETS.LSY] = analog.lsY;
            bytes[(int)OFFSETS.RSX] = analog.rsX;
            bytes[(int)OFFSETS.RSY] = analog.rsY;
            // BitConverter writes the flag word in the machine's byte order into bytes 4 and 5.
            BitConverter.GetBytes(FlagsToShort()).CopyTo(bytes, (int)OFFSETS.FLAGS);
            return bytes;
        }

        /// <summary>
        /// Gives 48 characters: each of the six bytes as eight binary digits padded with zeros, so
        /// 5 becomes 00000101.
        /// </summary>
        public string ToBinaryString() {
            var outString = "";
            foreach (var inputByte in ToBinary()) {
                outString += Convert.ToString(inputByte, 2).PadLeft(8, '0');
            }
            return outString;
        }

        /// <summary>
        /// Reads six bytes starting at startOffset and needs at least that many to remain. Because
        /// every flag value is positive, testing with a result greater than zero is a plain bit
        /// test.
        /// </summary>
        public static RecordingInput FromBinary(byte[] bytes, int startOffset) {
            var trigger = new TriggerInput() {};
            var analog = new AnalogInput() {
                lsX = bytes[startOffset + (int)OFFSETS.LSX],
                lsY = bytes[startOffset + (int)OFFSETS.LSY],
                rsX = bytes[startOffset + (int)OFFSETS.RSX],
                rsY = bytes[startOffset + (int)OFFSETS.RSY],
            };

            var flags = BitConverter.ToInt16(bytes, startOffset + (int)OFFSETS.FLAGS);
            if ((flags & (short)FLAGS.L1) > 0) trigger.l1 = true;
            if ((flags & (short)FLAGS.L1_PRESS) > 0) trigger.l1Press = true;
            if ((flags & (short)FLAGS.L2) > 0) trigger.l2 = true;
            if ((flags & (short)FLAGS.L2_PRESS) > 0) trigger.l2Press = true;
            if ((flags & (short)FLAGS.R1) > 0) trigger.r1 = true;
            if ((flags & (short)FLAGS.R1_PRESS) > 0) trigger.r1Press = true;
            if ((flags & (short)FLAGS.R2) > 0) trigger.r2 = true;
            if ((flags & (short)FLAGS.R2_PRESS) > 0) trigger.r2Press = true;
            if ((flags & (short)FLAGS.B) > 0) trigger.b = true;
            if ((flags & (short)FLAGS.L3) > 0) analog.l3 = true;
            if ((flags & (short)FLAGS.L3_PRESS) > 0) analog.l3Press = true;
            if ((flags & (short)FLAGS.R3) > 0) analog.r3 = true;
            if ((flags & (short)FLAGS.R3_PRESS) > 0) analog.r3Press = true;
            // gameTime is left at its default here.
            return new RecordingInput() { analog = analog, trigger = trigger };
        }


        public override string ToString() {
            var analogTriggerStr = $"analog:{analog}\ttrigger:{trigger}";
            return analogTriggerStr;
        }

        /// <summary>
        /// Equality covers the stick and button data only; gameTime is ignored.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null || this.GetType() != obj.GetType()) {
                return false;
            }

            RecordingInput i2 = (RecordingInput)obj;
            return analog.Equals(i2.analog) && trigger.Equals(i2.trigger);
        }
    }

    
    /// <summary>
    /// The object written as XML for one run: run identity, starting random values, key-skip times
    /// and the packed inputs.
    /// </summary>
    public class RecordingData {
        public RunID runId;
        public Simulation.SimulationRngValues initRng;

        /// <summary>
        /// RecordingManager stores milliseconds since its baseline here, not tick indices.
        /// </summary>
        public List<int> keySkipTicks; // key skip has no input value, so just need the tick index

        [XmlIgnore]
        public List<RecordingInput> inputs;

        [XmlElement("input")]
        public string inputsString {
            // Input i goes at byte offset i * 6, so three inputs give an 18-byte buffer before
            // encoding.
            get {
                var bytes = new byte[inputs.Count * RecordingInput.WIDTH];
                for (int i = 0; i < inputs.Count; i++) {
                    inputs[i].ToBinary().CopyTo(bytes, i * RecordingInput.WIDTH);
                }
                return PModUtil.EncodeBytesToString(bytes);
            }
            set {
                var recordingInputs = new List<RecordingInput>();
                var bytes = PModUtil.DecodeStringToBytes(value);
                // Walks the decoded bytes six at a time and expects the length to be a multiple of
                // WIDTH. The list is replaced as a whole after decoding.
                for (int offset = 0; offset < bytes.Length; offset += RecordingInput.WIDTH) {
                    recordingInputs.Add(RecordingInput.FromBinary(bytes, offset));
                }
                inputs = recordingInputs;
            }
        }
    }

}
