/*
 * Shows the end-of-round results as a popup over the gameplay screen and lets any controller
 * choose to play on or quit. The constructor adds each round score into the running totals and
 * scores the last question. HandleInput then steps three timers in a chain, and their finish flags
 * move the screen through a round-score phase and a total-score phase. Draw reads those flags and
 * the timers' progress to grow score columns, count up numbers, float lanterns and pick avatar
 * animations and cues. Draw also stores the frame time that HandleInput passes to the particles.
 * State moves between screens through the static WorldRules fields.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;


namespace MahjongMoves
{
	/// <summary>
	/// The game over screen comes up over the top of the game,
	/// giving the player options to play again or quit.
	/// </summary>
	public class GameOverScreen : GameScreen
	{	
        #region Fields/Properties/Delegates
		// how long Current Standings will remain on screen
		Timer timer = new Timer();
		/// <summary>
		/// Second link of the timer chain: HandleInput updates it only after the first timer stops,
		/// and when it stops time1Over switches the columns from round scores to total scores.
		/// </summary>
		Timer timer1 = new Timer();
		/// <summary>
		/// Last link: HandleInput updates it only once time1Over is set. It drives the growth of
		/// the total-score columns, and when it stops Accepted is raised and the Y/X choice is
		/// accepted.
		/// </summary>
		Timer timer2 = new Timer();

        const string usageText = " $n $n A button = Okay $n $n B button = Cancel";
        /// <summary>
        /// Created in LoadContent; the null checks in HandleInput and Draw cover any call made
        /// before that.
        /// </summary>
        ParticleEffectManager particleEffectManager;

        /// <summary>
        /// Written at the top of Draw and read by HandleInput for the particle update, so particles
        /// advance by the interval of the most recent draw.
        /// </summary>
        float elapsedTime;

        string qID;
        QuestionType qType;
        /// <summary>
        /// Static, so all instances share it. Holds the round score in the first phase and the
        /// total in the second; Draw shows it multiplied by the timer progress so the number counts
        /// up.
        /// </summary>
        static int[] showScore = new int[4];
        SpriteFont smallFont;
        SpriteFont BBFont;
        SpriteFont BBLrgFont;

        Texture2D blankTexture;
        Texture2D columnTexture;
        Texture2D columnTopTexture;
        Texture2D BGTexture;
        Texture2D boardClearedTexture;
        Texture2D standingsTexture;
        Texture2D congratulationsTexture;
        Texture2D questionBoxTexture;
        Texture2D resourceTexture;
        Texture2D currentTitleTexture;
        Texture2D lanternTexture;
        Texture2D quitMessageTexture;
        /// <summary>
        /// The instance handed to the constructor; HandleInput passes this stored object to every
        /// timer update rather than a per-frame value.
        /// </summary>
        GameTime gameTime;
        /// <summary>
        /// Finish flags for timer, timer1 and timer2, set in HandleInput. Each later flag can only
        /// become true after the one before it.
        /// </summary>
        bool timeOver = false, time1Over = false, time2Over = false;
        /// <summary>
        /// Latches the first Y or X press so later presses cannot change the choice.
        /// </summary>
        bool playerResponded = false;
        /// <summary>
        /// Null until a button is pressed; once set it stays set, so the switch at the end of
        /// HandleInput acts on it in every later call.
        /// </summary>
        string playerResponse;
        string winnerName;
        int winningScore;
        int winningTotalScore;
        int winnerMarks;
        /// <summary>
        /// Ensures Draw adds a high-score screen at most once per results screen.
        /// </summary>
        bool highScoreEntered = false;
        bool testHS = false;
        private int soundEvent;
        /// <summary>
        /// Next whole value of the first timer's CurrentDuration at which playerShow steps up; it
        /// starts at 1 and rises by 1 on each step.
        /// </summary>
        private int nextSoundTime;
        /// <summary>
        /// Offset from 0 to 19, chosen once per screen, that spreads the avatar presets across
        /// players (index = (RandomNumber + i) mod array length).
        /// </summary>
        private int RandomNumber;
        /// <summary>
        /// Counts from 0 up to a cap of 4, one step each time the first timer's duration passes
        /// nextSoundTime.
        /// </summary>
        int playerShow = 0;
        /// <summary>
        /// Static per-player latch, cleared in the constructor, so each player's success or fail
        /// cue and avatar change fire only once.
        /// </summary>
        static bool[] playerAudioFired = new bool[4];
        /// <summary>
        /// Recomputed on every Draw and pushed down by the squared transition offset while the
        /// screen slides in or out.
        /// </summary>
        Vector2 resourcePosition;

        // Add height of each lantern
        float[] lanternY = new float[] { 500, 520, 540, 510, 515, 505, 550, 580, 545, 600, 530, 565, 598, 572, 584, 589, 599, 558, 512, 609, 615, 600, 600, 600 };
        /// <summary>
        /// Read in parallel with lanternY and lanternHeight by index. Draw only visits indices 1
        /// through 14, so the entries outside that range are never drawn.
        /// </summary>
        float[] lanternX = new float[] { 450, 850, 590, 990, 640, 490, 430, 520, 690, 740, 820, 900, 1000, 1100, 1200, 660, 710, 870, 795, 575, 770, 970, 600, 600, 600 };
        /// <summary>
        /// Rewritten on every frame of the first phase as (lanternY - 450) / 2, e.g. 520 gives 35.
        /// In the second phase it is held fixed and drives how fast the lantern rises.
        /// </summary>
        float[] lanternHeight = new float[] { 100, 150, 600, 170, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200, 600, 600, 600, 600, 600, 600, 600, 600, 600, 600 };
        /// <summary>
        /// Pixel height of each player's score bar, also used to lift that player's avatar viewport
        /// with the bar.
        /// </summary>
        int[] columnHeight = new int[4] { 0, 0, 0, 0 };
        int columnBaseY;
        /// <summary>
        /// Set back to 0 before each column is laid out, so every column rectangle starts at x =
        /// 230.
        /// </summary>
        int columnXMultiplier = 0;

        /// <summary>
        /// Refilled on every Draw from the signed-in gamertag, or "Player N" when no gamer is
        /// signed in on that pad.
        /// </summary>
        string[] playerName = new string[] { "", "", "", "" };

        /// <summary>
        /// Raised once, on the HandleInput call where timer2 is first seen inactive.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;
        #endregion
        
        #region Initialization
		/// <summary>
		/// Constructor.
		/// </summary>
		public GameOverScreen(GameTime gameTime)
		{
            // Kept so HandleInput can pass it to the timers.
            this.gameTime = gameTime;
            soundEvent = 0;
            nextSoundTime = 1;
            playerShow = 0;
			// Marks this screen as a popup, so the gameplay screen beneath is still drawn and Draw
			// darkens it instead of replacing it.
			IsPopup = true;
            playerResponded = false;
			// essentially this tells our other screens to end
            WorldRules.remainingRounds = 0;
			Random rand = new Random();
            // Next(0, 20) excludes its upper bound, giving 0 to 19.
            RandomNumber = rand.Next(0,20);
            int i = 0;

			// Folds this round's score into each total. It runs once per construction, so building
			// a second screen for the same round would add the round again.
			for ( i = 0; i < 4; i++ )
            {
				// Totals must be updated here, before Draw reads playerTotalScore to size the
				// second-phase columns and test the high score.
				WorldRules.playerTotalScore[i] += WorldRules.playerScore[i];
            }
			
			// Controls showing Round Up Score
			timer.Start(1);
			// Controls showing Total Score
			timer1.Start(1);
			// Controls total time to show timer.  Once it expires, we'll invoke the event
			timer2.Start(2);
			
			// Scores the last question for every player. A correct answer earns 100 plus 10 per
			// second under 10, e.g. a 3.5 s answer gives 100 + (int)(10 × 6.5) = 165. Ten seconds
			// or more gives 100, and a wrong answer gives 0.
			for ( i = 0; i < 4; i++ )
            {
                // for overall stats tracking
                if (WorldRules.playerResponse[i] == WorldRules.lastCorrectAnswer)
                {
                    //XP points are 100 for a correct answer,  plus 10pts for every second left (faster)
                    if (WorldRules.playerResponseTime[i] < 10)
                        WorldRules.playerQuestionScore[i] = 100 + (int)(10d * (10d - WorldRules.playerResponseTime[i]));
                    else
                        WorldRules.playerQuestionScore[i] = 100;
                }
                else
                    WorldRules.playerQuestionScore[i] = 0;
				
				// Clears the latch so Draw plays a fresh cue and sets a fresh animation for each
				// player on this screen.
				playerAudioFired[i] = false;

				// load all sad animations as a 'sad look' was the default.  Set one animation index to happy only if 'player' has WON the game on the victory screen					
				WorldRules.avatarAnimation[i] = new AvatarAnimation(WorldRules.allSadPresets[(RandomNumber+i)%WorldRules.allHappyPresets.Length]);				
			}

            // The long slide-in is what the squared TransitionPosition offsets in Draw use to move
            // the title and panels.
            TransitionOnTime = TimeSpan.FromSeconds(1.45);
            TransitionOffTime = TimeSpan.FromSeconds(.75);
			
		}
        #endregion

        #region Loading
        /// <summary>
        /// Greedy word wrap. Each word is appended while the measured line stays within Width,
        /// otherwise the line is closed with a newline first. If the first word alone is too wide,
        /// an empty line is emitted before it, and a word wider than Width still sits on its own
        /// line.
        /// </summary>
        private string parseText(string text, SpriteFont font, int Width)
        {
            string line = string.Empty;

            string returnString = string.Empty;

            // Splitting on single spaces turns runs of spaces into empty words, and each one still
            // adds a space to the line.
            string[] wordArray = text.Split(' ');

            foreach (string word in wordArray)
            {
                if (font.MeasureString(line + word).Length() > Width)
                {


                    returnString = returnString + line + '\n';

                    line = string.Empty;

                }

                line = line + word + ' ';

            }

            // The last partial line is returned without a newline but keeps its trailing space.
            return returnString + line;

        }

        public override void LoadContent()
        {

            // Fonts and textures must be loaded before the first Draw, which reads
            // currentTitleTexture.Width and the other assets without null checks.
            smallFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MessageBox");
            BBFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MirLargeFont2");
            BBLrgFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MirLargeFont");
            blankTexture = ScreenManager.Content.Load<Texture2D>("Textures/blank");
            columnTexture = ScreenManager.Content.Load<Texture2D>("Textures/columnTexture");
            columnTopTexture = ScreenManager.Content.Load<Texture2D>("Textures/columnTop");
            BGTexture = ScreenManager.Content.Load<Texture2D>("Textures/Screens/GameOverScreen");
            quitMessageTexture = ScreenManager.Content.Load<Texture2D>("Textures/Headers/YtoPlayXtoQuit");
            congratulationsTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/Congratulations");
            standingsTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/current_standings");
            boardClearedTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/BoardCleared");
            lanternTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/lantern");

            // Switches the shared background screen to its results look while this popup is up.
            BackgroundScreen.currentBGScreen = BackgroundScreen.BGScreen.results;
            // The title starts as the board-cleared header; HandleInput swaps it for standings or
            // congratulations once the first two timers finish.
            currentTitleTexture = boardClearedTexture;

                    
			// Registers three firework effects that HandleInput spawns at random once time1Over is
			// set.
			particleEffectManager = new ParticleEffectManager(ScreenManager.Content);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.FireworkExplosion, "Particles/fireworkExplosion.xml", 40);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.FireworkExplosion2, "Particles/fireworkExplosion2.xml", 40);
            particleEffectManager.RegisterParticleEffect(ParticleEffectType.FireworkExplosion3, "Particles/fireworkExplosion3.xml", 40);
			
			// load grade level per player based on # question marked correct, tiles removed, time.
			for ( int i = 0; i < 4; i++ )
            {
				// for overall stats tracking
				WorldRules.playerGrade[WorldRules.currentActivePlayer] = WorldRules.GetGrade((int) WorldRules.playerResponseTime[WorldRules.currentActivePlayer], WorldRules.tilesRemoved);
			}

            // Called after the loads.
            base.LoadContent();
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Starts a new game from the results screen: resets the start and new-player flags and
        /// stops the game-over music. It then removes this screen at once, restores the round count
        /// and adds a fresh gameplay screen. WorldRules.ResetAllGameplayData runs only after that
        /// screen is constructed.
        /// </summary>
        protected void PlayLocal()
        {            
            WorldRules.gameStarted = false;

            WorldRules.allowNewPlayers = true;

            if (WorldRules.gameOverMusic.IsPlaying)
                WorldRules.gameOverMusic.Stop(AudioStopOptions.Immediate);
			
            // RemoveScreen drops this screen without a transition-off, unlike ExitScreen in
            // PlayNextRound.
            ScreenManager.RemoveScreen(this);

			// Must be restored here, because the constructor zeroed remainingRounds.
			WorldRules.remainingRounds = WorldRules.rounds;
            ScreenManager.AddScreen(new LocalMahjongGameplayScreen(ScreenManager.Game, false));
            WorldRules.ResetAllGameplayData();
        }
		
		protected void PlayNextRound()
        {            
			// Sets the flag asking for a new round, which other code reads.
			WorldRules.getNewRound = true;
            WorldRules.gameStarted = false;

            if (WorldRules.gameOverMusic.IsPlaying)
                WorldRules.gameOverMusic.Stop(AudioStopOptions.Immediate);

            // ExitScreen lets the popup transition off over TransitionOffTime instead of
            // vanishing.
            ExitScreen();
        }

		/// <summary>
		/// Puts every avatar back on an idle preset before leaving, then starts a new game if no
		/// rounds remain, or otherwise moves to the next round.
		/// </summary>
		protected void Play()
		{
			//load all idle animations as a 'idle look' was the default.  Set back to idle because the next round will load
			for ( int i = 0; i < 4; i++ )
			{
				WorldRules.avatarAnimation[i] = new AvatarAnimation(WorldRules.allIdlePresets[(RandomNumber+i)%WorldRules.allIdlePresets.Length]);
			}
			
			// Zero rounds means the match is over, so a whole new game is started.
			if ( WorldRules.remainingRounds == 0 )
			{
				PlayLocal();
			}
			else
			{
				PlayNextRound();
			}
		}
        /// <summary>
        /// Quits to the main menu. When rounds remain it also sets killGameplayScreen for the
        /// gameplay screen, then stops both music cues and replaces this popup with the main menu.
        /// </summary>
        private void LoadMainMenuScreen()
        {
            if (WorldRules.gameOverMusic.IsPlaying)
                WorldRules.gameOverMusic.Stop(AudioStopOptions.Immediate);

			if (WorldRules.remainingRounds != 0)
				WorldRules.killGameplayScreen = true;

            // Background music is stopped unconditionally here, unlike the game-over music, which
            // is stopped only if it is playing.
            WorldRules.gameBGMusic.Stop(AudioStopOptions.Immediate);
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new MainMenuScreen());
        }


        /// <summary>
        /// Responds to user input, playing again or quitting.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Particles are updated here rather than in Draw, using the frame time that Draw
            // stored.
            if (particleEffectManager != null)
                particleEffectManager.Update(elapsedTime);

            // Any of the four pads may answer, but only after time2Over. Pads are checked in order
            // 0 to 3 and Y before X, so within one frame the first qualifying press wins and
            // playerResponded blocks the rest.
            for (int i = 0; i < 4; i++)
            {
                if (input.IsNewButtonPress(Buttons.Y, (PlayerIndex)i) && !playerResponded &&  time2Over)
                {
                    playerResponse = "Play";
                    playerResponded = true;
                }
                if (input.IsNewButtonPress(Buttons.X, (PlayerIndex)i) && !playerResponded &&  time2Over)
                {
                    playerResponse = "Quit";
                    playerResponded = true;
                }
            }

            // First phase. While timer runs the round-score columns grow; once it stops timeOver
            // opens the second timer. After time1Over the title becomes congratulations if no
            // rounds remain, otherwise current standings.
            if (timer.IsActive)
            {
                timeOver = false;
                timer.Update(gameTime);
            }
            else
            {
                timeOver = true;
                // change title images
                if (WorldRules.remainingRounds == 0 && time1Over) // So the winner is displayed only after done also
                    currentTitleTexture = congratulationsTexture;
                else if (time1Over)
                    currentTitleTexture = standingsTexture;
            }

            // timer1 is only advanced after timer has finished, which makes the phases strictly
            // sequential.
            if (timeOver)
            {
                if (timer1.IsActive)
                {
                    time1Over = false;
                    timer1.Update(gameTime);
                }
                else
                {
                    time1Over = true;
                }
            }

            // Fireworks run only after time1Over. Next(1, 100) returns 1 to 99, so each of the
            // three checks spawns its effect with about 1 in 99 odds per call, at x 10 to 1269 and
            // y 10 to 199, each with an explosion cue.
            if (time1Over)
            {
                Random rnd = new Random();
                if (rnd.Next(1, 100) == 1)
                {
                    particleEffectManager.SpawnEffect(ParticleEffectType.FireworkExplosion, new Vector2(rnd.Next(10, 1270), rnd.Next(10, 200)));
                    AudioManager.PlayCue("explosionMedium");
                }
                if (rnd.Next(1, 100) == 2)
                {
                    particleEffectManager.SpawnEffect(ParticleEffectType.FireworkExplosion2, new Vector2(rnd.Next(10, 1270), rnd.Next(10, 200)));
                    AudioManager.PlayCue("explosionMedium");
                }
                if (rnd.Next(1, 100) == 3)
                {
                    particleEffectManager.SpawnEffect(ParticleEffectType.FireworkExplosion3, new Vector2(rnd.Next(10, 1270), rnd.Next(10, 200)));
                    AudioManager.PlayCue("explosionMedium");
                }

                // timer2 only counts down during the second phase.
                if (timer2.IsActive)
                {
                    time2Over = false;
                    timer2.Update(gameTime);
                }
                else
                {
                    // Checking !time2Over before setting it makes Accepted fire on exactly one
                    // call.
                    if (!time2Over && Accepted != null)
                        Accepted(this, EventArgs.Empty);
                    time2Over = true;          
                }
            }

            // A null response matches no case, so nothing happens until a button has been pressed.
            switch (playerResponse)
            {
                case "Play":
                    Play();
                    break;
                case "Quit":
                    LoadMainMenuScreen();
                    break;
            }
        }
        #endregion

        #region Draw
            

        /// <summary>
        /// Draws the results each frame: it fades the screens beneath, optionally wraps everything
        /// in bloom, and draws the background, title, lanterns and the active player's score
        /// column, name, count-up score and grade. It then plays the winner and loser cues and
        /// draws the particles in two blend passes and the avatars in small viewports. It also
        /// records elapsedTime for HandleInput.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Required for updating timer countdown
            elapsedTime = (float)(gameTime.ElapsedGameTime.TotalSeconds);

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 9 / 10);
            // Always true here, so bloom depends only on the screen being fully on; BeginDraw here
            // and bloom.Draw at the end share the same test so they stay paired.
            bool shouldSetBloom = true;

            if (TransitionPosition == 0 && shouldSetBloom)
            {
                // The bloom settings are replaced on every frame the screen is fully on.
                JalsaDexGame.bloom.Settings = new BloomSettings("Saturated", .63f, 8, 1, 1, 5, 1);
                JalsaDexGame.bloom.BeginDraw();
            }

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            

            Color whiteColor = Color.White;


            // Adds the high-score screen at most once, and only after the final timer. The second
            // branch compares winningTotalScore, which Draw computes further down, so the test
            // sees the value from the previous frame.
            if (!highScoreEntered && testHS && WorldRules.remainingRounds == 0 && time2Over)
            {
                highScoreEntered = true;

                ScreenManager.AddScreen(new HighScoreScreen3("What", 4, 13, WorldRules.highScores.Score[7] + 1, true));
                testHS = false;
            }
            else if (winningTotalScore >= WorldRules.highScores.Score[7] && !highScoreEntered && time2Over)
            {
                highScoreEntered = true;

                // The entry is filed under currentActivePlayer's name, tiles removed, response
                // time and total.
                ScreenManager.AddScreen(new HighScoreScreen3(playerName[WorldRules.currentActivePlayer], WorldRules.tilesRemoved, (int)WorldRules.playerResponseTime[WorldRules.currentActivePlayer], WorldRules.playerTotalScore[WorldRules.currentActivePlayer], false));

            }


            Vector2 scorePosition = new Vector2(240, 160);
            Vector2 highScorePosition = new Vector2((viewportSize.X - currentTitleTexture.Width) / 2, viewportSize.Y * 0.05f);
            resourcePosition = new Vector2(scorePosition.X + 40, scorePosition.Y + 220);

            // The squared transition position eases the slide, e.g. a position of 0.5 moves the
            // title up and the panel down by 0.25 × 256 = 64 px.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            resourcePosition.Y += transitionOffset * 256;
            highScorePosition.Y -= transitionOffset * 256;

            // two columns now.  First is current score
            // Sheet with Player X will move
            // Draw Player X's turn sheet contribution here too


            ScreenManager.SpriteBatch.Begin();

            // The background is tinted with the current board colour.
            ScreenManager.SpriteBatch.Draw(BGTexture, Vector2.Zero, WorldRules.currentBoardColor);

            ScreenManager.SpriteBatch.Draw(currentTitleTexture, highScorePosition, new Color(whiteColor.R, whiteColor.G, whiteColor.B, TransitionAlpha));

            // Draws lanterns 1 to 14, each 75% as wide as it is tall. The brightness flickers
            // between 88% and 98% on every frame, and green and blue are lowered by 3i and 2i, so
            // lantern 14 loses 42 and 28.
            for (int i = 1; i < 15; i++)
            {
                Random rnd = new Random();

                int lanternFlash = (int)(lanternHeight[i] * .75f);

                // After time1Over each lantern rises by 1.4% of its height per frame, so taller
                // lanterns climb faster.
                if (time1Over)
                    lanternY[i] -= (.014f * lanternHeight[i]);
                else
                {
                    lanternHeight[i] = (int)((lanternY[i] - 450) / 2);
                }

                Rectangle tempLantern = new Rectangle((int)lanternX[i], (int)(lanternY[i]) - (int)lanternHeight[i], lanternFlash, (int)lanternHeight[i]);
                Color tempColor = Color.White * (rnd.Next(88, 99) / 100f);
                tempColor = new Color(tempColor.R, tempColor.G - i *3, tempColor.B - i*2);
                ScreenManager.SpriteBatch.Draw(lanternTexture, tempLantern, new Color(tempColor.R, tempColor.G, tempColor.B, TransitionAlpha));
            }

            // how long is showing number
            if (timer.CurrentDuration > nextSoundTime && playerShow < 4)
            {
                nextSoundTime = nextSoundTime + 1;
                playerShow++;
            }		

			//scale the graphs so they aren't awkward
			winningScore = Math.Max(Math.Max(WorldRules.playerScore[0], WorldRules.playerScore[1]),Math.Max(WorldRules.playerScore[2], WorldRules.playerScore[3]));
			
			// Both maxima are forced to at least 1 below, because the column heights divide by
			// them.
			winningTotalScore = Math.Max(Math.Max(WorldRules.playerTotalScore[0], WorldRules.playerTotalScore[1]),Math.Max(WorldRules.playerTotalScore[2], WorldRules.playerTotalScore[3]));
			
			// With every score at zero this avoids a division by zero; the columns then show only
			// their base height.
			if ( winningScore == 0 )
				winningScore = 1;
			
			if ( winningTotalScore == 0 )
				winningTotalScore = 1;
			
            columnBaseY = 590;
            // Floor strip at x = 100 on which all columns and the quit prompt sit.
            ScreenManager.SpriteBatch.Draw(columnTopTexture, new Rectangle(800 / 8, columnBaseY, 1110, 90), Microsoft.Xna.Framework.Color.White);

            // The Y/X prompt appears with the same time2Over gate that HandleInput uses to accept
            // the buttons.
            if (time2Over)
            {
                Vector2 quitMessagePos = new Vector2(viewportSize.X / 2 - quitMessageTexture.Width / 2, columnBaseY + 15);
                ScreenManager.SpriteBatch.Draw(quitMessageTexture, quitMessagePos, new Color(whiteColor.R, whiteColor.G, whiteColor.B, TransitionAlpha));
            }

            // load players names
            for (int i = 0; i < 4; i++)
            {
                // Names are looked up on every frame, so a gamer signing in or out changes the
                // label at once.
                if (Gamer.SignedInGamers[(PlayerIndex)i] != null)
                {
                    playerName[i] = Gamer.SignedInGamers[(PlayerIndex)i].Gamertag;
                }
                else
                    playerName[i] = "Player " + (i + 1).ToString();
            }

            // Progress of whichever timer drives the current phase, used to count the displayed
            // score up in step with the column.
            float contentFactor = 0;
            // Level 1 Score
            for (int i = 0; i < 4; i++)
            {
                // Height is progress × 200 × score ÷ top score; e.g. half way through, with a
                // score of 200 against a top of 400, the bar is 50 px plus the base height.
                if (!time1Over)
                {
                    showScore[i] = WorldRules.playerScore[i];
                    columnHeight[i] = (int)(200 * timer.PercentComplete * WorldRules.playerScore[i] / winningScore);
                    contentFactor = timer.PercentComplete;                        
                }
                // Games over 2 scoring
                else
                {
                    showScore[i] = WorldRules.playerTotalScore[i];
                    columnHeight[i] = (int)(200 * timer2.PercentComplete * WorldRules.playerTotalScore[i] / winningTotalScore);
                    contentFactor = timer2.PercentComplete;

                }

                // A base of 55 px keeps the column and its cap visible even at a score of zero.
                int addHeight = 55;
                columnXMultiplier = 0;

                Rectangle tempColumn = new Rectangle(230 + 220 * columnXMultiplier, columnBaseY - columnHeight[i] - addHeight, 180, columnHeight[i] + addHeight);
                Microsoft.Xna.Framework.Color tempPlayerColor = WorldRules.colorOfPlayer[0];
                // Only the current active player's column, name, score and grade are drawn.
                if (WorldRules.currentActivePlayer == i)
                {
                    ScreenManager.SpriteBatch.Draw(columnTexture, tempColumn, new Microsoft.Xna.Framework.Color((int)tempPlayerColor.R, (int)tempPlayerColor.G, (int)tempPlayerColor.B, 150));

                    Vector2 columnTopPos = new Vector2(tempColumn.X - 15, tempColumn.Y - 25);

                    int columnTopWidth = 210;

                    ScreenManager.SpriteBatch.Draw(columnTopTexture, new Rectangle((int)columnTopPos.X, (int)columnTopPos.Y, columnTopWidth, 50), tempPlayerColor);

                    float playerNameScale = 1.0f;

                    // Scales the name so it spans 190 px, whatever its length.
                    playerNameScale = 190f / BBFont.MeasureString(playerName[i]).X;

                    Color tempPlayerNameColor = Color.Lerp(tempPlayerColor, Color.White, .3f);
                    Color playerNameShadowColor = Color.Lerp(tempPlayerColor, Color.Black, .90f);

					// Note:  BBFont is a perfect font in terms of equalness in dimensions between characters.  We are leveraging this
					// below when we draw the score to the column.  It will draw properly.  Other fonts do not have this attributes.
					// so if we wish to shift to a different font for this part of the screen, the score will just have to be a 'label'.
					// No score count up.
					Font.DrawSFScaled(ScreenManager.SpriteBatch, SFName.BBFont, (int)columnTopPos.X + 10 + 2, (int)columnTopPos.Y + 5 + 2, playerName[i], playerNameShadowColor, 0, playerNameScale, 0.92f, 1, 1, false, true, 0);
					Font.DrawSFScaled(ScreenManager.SpriteBatch, SFName.BBFont, (int)columnTopPos.X + 10, (int)columnTopPos.Y + 5, playerName[i], tempPlayerNameColor, 0, playerNameScale, 0.92f, 1, 1, false, true, 0);
					// The count-up value is the shown score times phase progress, truncated, e.g.
					// 300 × 0.4 = 120. As with the name, a shadow is drawn 2 px down-right first.
					string outputScore = ((int)(showScore[i]*contentFactor)).ToString();
					Font.DrawSFScaled(ScreenManager.SpriteBatch, SFName.BBFont, (int)columnTopPos.X + 10 + 90 + 2, (int)columnTopPos.Y + 45 + 2, outputScore, playerNameShadowColor, 0, 1.2f, 1.0f, 1, 1, false, true, 1);
					Font.DrawSFScaled(ScreenManager.SpriteBatch, SFName.BBFont, (int)columnTopPos.X + 10 + 90, (int)columnTopPos.Y + 45, outputScore, tempPlayerNameColor, 0, 1.2f, 1.0f, 1, 1, false, true, 1);
                    // The grade worked out in LoadContent is drawn above the column cap.
                    Font.DrawScaled(ScreenManager.SpriteBatch, FontStyle.grade_Tiles, (int)columnTopPos.X + 55, (int)columnTopPos.Y - 100, WorldRules.playerGrade[i].ToString(), Color.White, 0, 1, 5, 2, false, false, 1);
                }
            }
            
            // A player whose total equals the top total counts as a winner, so a tie gives several
            // winners. Each active player gets one success or fail cue and a happy or sad avatar,
            // gated by playerAudioFired.
            for (int i = 0; i < 4; i++)
            {
                if (WorldRules.playerTotalScore[i] == winningTotalScore && WorldRules.activePlayer[i])
                {
					// Play the game over sound
					if (!playerAudioFired[i])
					{
						// Next(2) returns 0 or 1, so the cue plays about half the time; the
						// animation change below happens either way.
						if ( RandomMath.Random.Next(2) == 1)
							AudioManager.PlayCue("groupSuccessSounds");
						
						playerAudioFired[i] = true;
                        WorldRules.avatarAnimation[i] = new AvatarAnimation(WorldRules.allHappyPresets[0]);

                        if (WorldRules.playerTotalScore[i] == winningTotalScore)
                        {
                            // Each winner's name is appended with no separator to the string kept
                            // in winnerName.
                            winnerName += playerName[i];
                            winnerMarks = WorldRules.playerTotalMarks[i];
                        }
					}
                }
				else if ( WorldRules.activePlayer[i] )
				{
					//player is not the winner
					// Play Try again sound
					if (!playerAudioFired[i])
					{
						// Same half-chance gate for the fail cue; losers get the sad preset at
						// their own index.
						if (RandomMath.Random.Next(2) == 1)
							AudioManager.PlayCue("groupFailSounds");
						
						playerAudioFired[i] = true;
						WorldRules.avatarAnimation[i] = new AvatarAnimation(WorldRules.allSadPresets[i]);					
					}
				}
				//second column
                if (WorldRules.playerScore[i] == winningTotalScore && WorldRules.activePlayer[i] && time1Over)
                {
					// Play the game over sound
					if (!playerAudioFired[i])
					{
						if ( RandomMath.Random.Next(2) == 1)
							AudioManager.PlayCue("groupSuccessSounds");
						
						playerAudioFired[i] = true;
						WorldRules.avatarAnimation[i] = new AvatarAnimation(WorldRules.allHappyPresets[0]);
					}
                }
				else if ( WorldRules.activePlayer[i] && time1Over )
				{
					//player is not the winner
					// Play Try again sound
					if (!playerAudioFired[i])
					{
						if (RandomMath.Random.Next(2) == 1)
							AudioManager.PlayCue("groupFailSounds");
						
						playerAudioFired[i] = true;
						WorldRules.avatarAnimation[i] = new AvatarAnimation(WorldRules.allSadPresets[i]);
					}
				}
			}


            // Particles are drawn once here with alpha blending and again below in an additive
            // batch.
            if (particleEffectManager != null)
                particleEffectManager.Draw(ScreenManager.SpriteBatch, SpriteBlendMode.AlphaBlend);

            Color playerColorForTurn = WorldRules.colorOfPlayer[0];
            int grade = WorldRules.playerGrade[WorldRules.currentActivePlayer];
            // Explanations are stored in pairs, title then text, so grade g reads entries 2g and
            // 2g + 1, e.g. grade 2 uses entries 4 and 5.
            string gradeExplanationText = WorldRules.skillLevelExplanation[grade * 2] + ": " + WorldRules.skillLevelExplanation[(grade * 2) + 1];

            // The colour channels are scaled by TransitionAlpha / 255, so the text fades with the
            // screen.
            Font.DrawSFWrapped(ScreenManager.SpriteBatch, SFName.BBFont, 780, 430, 470, gradeExplanationText, new Microsoft.Xna.Framework.Color(playerColorForTurn.R  * TransitionAlpha/255, playerColorForTurn.G * TransitionAlpha / 255, playerColorForTurn.B * TransitionAlpha / 255,TransitionAlpha ), 0, .7f, 1.0f, 1, 1, false, false);

            ScreenManager.SpriteBatch.End();

            // A separate additive batch is needed because the blend state is fixed for each
            // Begin/End pair.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.Additive, null, null, null, null);

            if (particleEffectManager != null)
                particleEffectManager.Draw(ScreenManager.SpriteBatch, SpriteBlendMode.Additive);

            ScreenManager.SpriteBatch.End();

            //Draw 3D Models of avatars for each active player.  .
            Viewport oldViewport = viewport;
            // Each avatar gets a 250 × 250 viewport at x = 250 + 220i. Its top sits 320 px above
            // the column top, so the avatar rides up as the bar grows.
            viewport.Width = 250;
            viewport.Height = 250;

            for (int i = 0; i < 4; i++)
            {
                viewport.X = 250 + 220 * i;
                viewport.Y = columnBaseY - columnHeight[i] - 320;

                ScreenManager.GraphicsDevice.Viewport = viewport;

                if (WorldRules.activePlayer[i])
                {
                    // Avatar animations advance only when no rounds remain.
                    if (WorldRules.avatarRenderer != null && WorldRules.remainingRounds == 0)
                        WorldRules.avatarAnimation[i].Update(gameTime.ElapsedGameTime, true);

                    // Camera and projection are rebuilt on every frame for the small viewport's
                    // aspect ratio.
                    WorldRules.avatarRenderer[i].View = WorldRules.avatarRenderer[i].View = Matrix.CreateLookAt(new Vector3(0, 1f, (-2)), new Vector3(0, 0, 8), Vector3.Up);
                    WorldRules.avatarRenderer[i].Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, viewport.AspectRatio, 0.01f, 40);
                    WorldRules.avatarRenderer[i].Draw(WorldRules.avatarAnimation[i].BoneTransforms, WorldRules.avatarAnimation[i].Expression);
                }
            }

            // Restores the full viewport so bloom and any later drawing use the whole screen.
            viewport = oldViewport;
            ScreenManager.GraphicsDevice.Viewport = oldViewport;
           
            // Resolves the bloom begun at the top of Draw, under the same condition.
            if (TransitionPosition == 0 && shouldSetBloom)
                JalsaDexGame.bloom.Draw(gameTime);
        }


        #endregion
    }
}
