/*
 * Holds one quiz question and applies a question sent by the host to the local list. The packet
 * constructor reads an index and three numbers, then finds the entry in
 * WorldRules.currentQuestions with that index and stores the numbers in it. For calculation
 * questions it also builds that entry's text and right answer. It then publishes the entry as
 * WorldRules.currentOnlineQuestion and raises getNewQuestion. The object it constructs keeps only
 * the index, so the list entry is what gets shown, and the long constructor builds those entries.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;

using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using System.Linq;

namespace MahjongMoves
{
    public class Question
    {
        public QuestionType qType = QuestionType.MC;
        public string qText = "";
        public string qTexta = "";
        public string qTextb = "";
        public string qTextc = "";
        public string qTopic = "";
        public string qImage = "";
        public string qRightAnswer = "";
        public string qOption1Text;
        public string qOption2Text;
        public string qOption3Text;
        public string qOption4Text;
        public string aName;
        public string bName;
        public string cName;
        public string qCalcOrder = "";
        /// <summary>
        /// Set by the constructor and from the host packet. In calculation questions B and C are
        /// placed in the text and A becomes the right answer.
        /// </summary>
        public int A;
        public int B;
        public int C;
        public string correctUnit;
        public int orderUsed;
        public int qIndex;

        public Question(PacketReader packetReader)
        {
            if (packetReader == null)
                throw new ArgumentNullException("packetReader");
            // Values are read in the order index, a, b, c, which has to match the order the host
            // wrote them in.
            qIndex = packetReader.ReadInt32();
            int a = packetReader.ReadInt32();
            int b = packetReader.ReadInt32();
            int c = packetReader.ReadInt32();
            int index = qIndex;
            var match = WorldRules.currentQuestions.FirstOrDefault(q => q.qIndex == index);
            // An index missing from the local list leaves everything unchanged and raises no flag,
            // so that question is never shown.
            if (match == null)
                return;
            match.A = a;
            match.B = b;
            match.C = c;
            // Multiple-choice entries only get the numbers, and their text and right answer stay
            // as they were loaded.
            if (match.qType == QuestionType.Calc)
            {
                // For example, qTexta "What is ", b = 3, qTextb " times ", c = 4 and qTextc "?"
                // give "What is 3 times 4?". The answer a is taken as sent, not worked out here.
                match.qText = match.qTexta + b + match.qTextb + c + match.qTextc;
                match.qRightAnswer = a.ToString();
            }
            WorldRules.currentOnlineQuestion = match;
            // The flag is raised only after currentOnlineQuestion points at the filled-in entry.
            WorldRules.getNewQuestion = true;
        }

        /// <summary>
        /// Create a new question
        /// </summary>
        /// <param name="qType">The type of question</param>
        /// <param name="qText">The question text</param>
        /// <param name="qTopic">The source textbook unit</param>
        /// <param name="qImage">The source image (not yet used)</param>
        /// <param name="qRightAnswer">The right answer</param>
        /// <param name="qOption1Text">Answer option a</param>
        /// <param name="qOption2Text">Answer option b</param>
        /// <param name="qOption3Text">Answer option c</param>
        /// <param name="qOption4Text">Answer option d</param>
        public Question(QuestionType qType, string qText, string qTexta, string qTextb, string qTextc, string qRightAnswer,
            string qOption1Text, string qOption2Text, string qOption3Text, string qOption4Text, int A, int B, int C, string aName, string bName, string cName,
            string qCalcOrder, string qTopic, string qImage, int qIndex)
        {
            this.qType = qType;
            this.qText = qText;
            this.qTexta = qTexta;
            this.qTextb = qTextb;
            this.qTextc = qTextc;
            this.qRightAnswer = qRightAnswer;
            //MC
            this.qOption1Text = qOption1Text;
            this.qOption2Text = qOption2Text;
            this.qOption3Text = qOption3Text;
            this.qOption4Text = qOption4Text;
            this.aName = aName;
            this.bName = bName;
            this.cName = cName;
            //CALC
            this.A = A;
            this.B = B;
            this.C = C;
            this.qCalcOrder = qCalcOrder;
            this.qRightAnswer = qRightAnswer;
            this.qTopic = qTopic;
            this.qImage = qImage;
            // Every question built here starts with orderUsed at zero.
            this.orderUsed = 0;
            this.qIndex = qIndex;
        }

        public static void Initialize()
        {
        }
    }
}
