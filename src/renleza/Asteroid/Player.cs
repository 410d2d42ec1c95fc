/*
 * Plays the game as a network client: it trades UDP datagrams with a server on port 1979, turns
 * each received frame's vector display list into asteroid, saucer, shot, ship and score state in a
 * GameStatus, and sends back the keys chosen from that state in a KeysPacket. Run owns an endless
 * loop that calls, in a fixed order for every frame, the screen parser, the GameStatus
 * calculations, the target and turn rules and the console drawing. Keys decided while handling one
 * frame are sent at the start of the next pass, each with a new ping number, so the server's echo
 * of that number measures latency. Ausgabe_Init must draw the console layout before Ausgabe,
 * Ausgabe_Runde and Ausgabe_immer overwrite its fields at fixed cursor positions.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace renleza.Asteroid
{
    public class Player
    {
        /// <summary>
        /// Comes from the caller; every send and receive in this class goes through this one
        /// socket.
        /// </summary>
        private Socket mySocket;
        /// <summary>
        /// Every datagram goes to this address on port 1979, and ReceivePacket names the same
        /// endpoint.
        /// </summary>
        private IPAddress server_ip;
        /// <summary>
        /// Starts false, so the status line reports an interrupted transfer until the first
        /// datagram is received.
        /// </summary>
        public bool ÜbertragungOK = false;
        /// <summary>
        /// Whole seconds since game.TicksStart; set only while ships remain, so it freezes when the
        /// last ship is lost.
        /// </summary>
        public double Sekunden=0;
        /// <summary>
        /// Counts consecutive passes without a handled frame; a handled frame sets it back to 0,
        /// and 0 makes the next pass advance the ping and send the keys once.
        /// </summary>
        public int loop=0;
        /// <summary>
        /// Millisecond time of the last timed send or handled frame; the loop compares it with ms
        /// to decide when to resend name and keys.
        /// </summary>
        public double ms_alt = 0;
        /// <summary>
        /// Current time in milliseconds, taken from DateTime.UtcNow ticks each pass.
        /// </summary>
        public double ms = 0;

        /// <summary>
        /// Win32 imports used only by SendP, to find a window by class and title and bring it to
        /// the front.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("USER32.DLL")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [System.Runtime.InteropServices.DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Only stores the socket and address; nothing is sent or received until Run.
        /// </summary>
        public Player(Socket sock, IPAddress server)
        {

            mySocket = sock;
            server_ip = server;
        }

        /// <summary>
        /// Never returns. Each pass may resend name and keys, redraws the status line, sends the
        /// current keys once after a handled frame, then polls for one datagram; a real frame is
        /// parsed, checked for lost frames and latency, and used to set the keys that the next pass
        /// sends.
        /// </summary>
        public void Run()
        {
            FramePacket framePacket = new FramePacket();
            KeysPacket keysPacket = new KeysPacket();
            GameStatus game = new GameStatus();
            game.clear();    

            // Number of the last frame accounted for; the next frame is expected to carry packetNo
            // + 1.
            char packetNo = '\0';
            int Punkte_alt = 0;
            int Runden_alt = 0;

            // ms and ms_alt start equal, so the first timed resend waits 100 ms unless there are
            // no ships.
            ms = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
            ms_alt = ms;
            game.clear();
            Ausgabe_Init(game);
            while (true)
            {
                ms = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                // With no ships (before a game runs or after a marker frame) name and keys go out
                // on every pass; otherwise they are resent only after more than 100 ms without a
                // frame, which restarts the exchange if datagrams are lost.
                if (game.Schiffe==0 || (ms - ms_alt)>100)
                {
                    SendPacketName(keysPacket);
                    // A 1 ms pause separates the name datagram from the keys datagram.
                    Thread.Sleep(1);
                    SendPacket(keysPacket);
                    ms_alt=DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                }
                Ausgabe_immer(game);
                // The ping grows only after a handled frame, so each keys packet sent below
                // carries a new number; values above 255 wrap to 0.
                if (loop == 0) keysPacket.ping += 1;
                if (keysPacket.ping > 255) keysPacket.ping = '\0';
                // Runs at most once per pass, and only when loop is 0; the keys sent here are the
                // ones set while handling the previous frame.
                for (int i = 0; loop==0 && i < 1; i++)
                {
                    SendPacket(keysPacket); 
                }
                // A null result (nothing waiting or a failed receive) only adds to loop; the loop
                // then polls again without sleeping.
                framePacket = ReceivePacket();
                if (framePacket == null)
                {
                    loop=loop+1;
                }
                else if ((framePacket.vectorram[0]==103) 
                    && (framePacket.vectorram[1]==97) 
                    && (framePacket.vectorram[2]==109) 
                    && (framePacket.vectorram[3]==101))
                    {
                       // A fixed four-byte marker at the start of vectorram sets game_over;
                       // Schiffe = 0 makes every following pass resend name and keys until frames
                       // arrive again.
                       game.game_over=true;
                       game.Schiffe=0;
                       loop=loop+1;
                    }
                else if ((framePacket.vectorram[0]==98) 
                    && (framePacket.vectorram[1]==117) 
                    && (framePacket.vectorram[2]==115) 
                    && (framePacket.vectorram[3]==121))
                    {
                       // A second fixed four-byte marker sets busy; like the game-over case, it
                       // sets Schiffe to 0 so name and keys are resent on every pass.
                       game.busy=true;
                       game.Schiffe=0;
                       loop=loop+1;
                    }
                else
                {
                    // From here a real frame is handled; restarting ms_alt postpones the timed
                    // resend by another 100 ms.
                    ms_alt = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                    game.run=true;
                    // Keys are cleared so that only what this frame decides goes out on the next
                    // pass.
                    keysPacket.clear();
                    game.Latenz=0;
                    game.Frames=0;
                    // Expected frame number. packetNo is a char, so it can go past 255; after 255
                    // the expected value is 256, and the mismatch branch then brings packetNo back
                    // to the received number.
                    char nsoll = (char)(packetNo + 1);
                    packetNo = nsoll;
                    // When the frame number or the echoed ping differs from what was expected, the
                    // differences go into Latenz and Frames and packetNo is set to the received
                    // number. Example: expected 256, received 2 gives Frames = 2 - 256 = -254.
                    if (framePacket.frameno!=nsoll || framePacket.ping!=keysPacket.ping)
                    {
                        game.Latenz=keysPacket.ping-framePacket.ping;
                        game.Frames=framePacket.frameno-packetNo;
                        packetNo=framePacket.frameno;
                    }
                    // Differences below -128 are wrapped by adding 256: the -254 above becomes 2
                    // frames, and a ping sent as 3 and echoed as 250 gives 3 - 250 = -247, so
                    // Latenz becomes 9.
                    if (game.Frames<-128) game.Frames=game.Frames+256;
                    // After the wrap, any value outside ±99 is set to 0 and is not counted.
                    if (game.Frames>99 || game.Frames<-99) game.Frames=0;
                    if (game.Latenz<-128) game.Latenz=game.Latenz+256;
                    if (game.Latenz>99 || game.Latenz<-99) game.Latenz=0;
                    // LostFrames keeps a running total of the per-frame Frames values, including
                    // negative ones.
                    game.LostFrames=game.LostFrames+game.Frames;
                    // Schiffe still holds the previous frame's count here, so a frame that shows
                    // asteroids while that count is 0 resets the game state and redraws the
                    // layout.
                    if (game.Schiffe==0 && game.nasteroids>0)
                    {
                        game.clear();    
                        Ausgabe_Init(game);
                    }
                    // The score from before parsing is kept so that a drop in the displayed score
                    // can be noticed.
                    Punkte_alt=game.Punkte;
                    InterpretScreen(framePacket,game);
                    game.calc();
                    // A falling score after more than 100 seconds of play counts as one wrap.
                    // Example: 99990 followed by 40 adds 1 to HTPunkte, and totals elsewhere add
                    // 100000 per wrap, giving 100040.
                    if (Punkte_alt>game.Punkte && game.Ticks/TimeSpan.TicksPerSecond>100) game.HTPunkte=game.HTPunkte+1;

                    // Elapsed time and AnzFrames grow only while ships remain; AnzFrames adds this
                    // frame plus the Frames value reported as lost.
                    if (game.Schiffe>0)
                    {
                        game.Ticks=DateTime.UtcNow.Ticks-game.TicksStart;
                        Sekunden=game.Ticks/TimeSpan.TicksPerSecond;
                        game.AnzFrames=game.AnzFrames+1+game.Frames;
                    }
                    // Zero points, three ships and no ship on screen restart the game clock and
                    // clear the state.
                    if (game.Punkte==0 && game.Schiffe==3 && !game.ship_present)
                    {
                       game.TicksStart=DateTime.UtcNow.Ticks;
                       game.clear();
                       Ausgabe_Init(game);
                    }
                    // These are assigned only inside the ship_present block below, which is also
                    // the only place that reads them.
                    int SSync;
                    int vSSync;
                    int nSSync;
                    double WVorher;
                    double WAktuell;
                    double WNachher;
                    // calc_sync receives the echoed ping, the sent ping and the frame number of
                    // this frame.
                    game.calc_sync(framePacket.ping,keysPacket.ping,framePacket.frameno);
                    // All targeting, hyperspace, turning, firing and the console redraw depend on
                    // a ship being on screen; without one, the else at the end only clears pause.
                    if (game.ship_present)
                    {
                        // A round counts as finished when the previous frame had asteroids and
                        // this one has none.
                        if (Runden_alt>0 && game.nasteroids==0) Ausgabe_Runde(game);
                        Runden_alt=game.nasteroids;
                        // 2000 means no candidate yet: any smaller AbweichungZ or danger value can
                        // win, and the smallest one found is kept.
                        int Weitevor_ZielZ=2000;
                        int Weitevor_ZielD=2000;
                        game.calc_Schussabweichungen(game.SSync,game.DLatenz-0.5);
                        game.calc_Schusstrefferwahrscheinlichkeit(); 
                        game.calc_Reihenfolge_Asteroids(game.SSync);
                        game.calc_Reihenfolge_UFO(game.SSync);
                        // An asteroid's lock is released unless there are fewer than four own
                        // shots, its AbweichungZ is at most 72 and no saucer is present; it is
                        // also released once every shot slot for its sf is in use (four for sf 0,
                        // three for 15), and always for sf 14.
                        for (int i=0;i<game.nasteroids;i++)
                        {
                            if (game.asteroids[i].Ziel_Lock>0)
                            if ( !(game.nshots_eigen<4 && game.asteroids[i].AbweichungZ<=72 && !game.saucer_present) ||
                                 (game.asteroids[i].sf==0 && game.asteroids[i].Schuss1>=0 && game.asteroids[i].Schuss2>=0 && game.asteroids[i].Schuss3>=0 && game.asteroids[i].Schuss4>=0) ||
                                 (game.asteroids[i].sf==15 && game.asteroids[i].Schuss1>=0 && game.asteroids[i].Schuss2>=0 && game.asteroids[i].Schuss3>=0) ||
                                 (game.asteroids[i].sf==14 ))
                            {
                                   game.asteroids[i].Ziel_Lock=0;
                             }
                        }
                        // A shot target is chosen only while fewer than four own shots are out.
                        // The allowed AbweichungZ gets smaller as ok falls and as sf goes 0, 15,
                        // 14; for example ok 3 with sf 15 needs less than 20, and ok 5 accepts any
                        // value. AbweichungW must also lie within ±Winkel(RadiusS, AbstandMM).
                        if (game.nshots_eigen<4)
                        {
                            for (int i=0;i<game.nasteroids;i++)
                            {
                                if  ( ( 
                                    (( game.asteroids[i].ok==5)) ||
                                    ((game.asteroids[i].ok==4) && (game.asteroids[i].sf==0) && (game.asteroids[i].AbweichungZ<60)) ||
                                    ((game.asteroids[i].ok==4) && (game.asteroids[i].sf==15) && (game.asteroids[i].AbweichungZ<40)) ||
                                    ((game.asteroids[i].ok==4) && (game.asteroids[i].sf==14) && (game.asteroids[i].AbweichungZ<20)) ||
                                    ((game.asteroids[i].ok==3) && (game.asteroids[i].sf==0) && (game.asteroids[i].AbweichungZ<30)) ||
                                    ((game.asteroids[i].ok==3) && (game.asteroids[i].sf==15) && (game.asteroids[i].AbweichungZ<20)) ||
                                    ((game.asteroids[i].ok==3) && (game.asteroids[i].sf==14) && (game.asteroids[i].AbweichungZ<10)) ||
                                    ((game.asteroids[i].ok==2) && (game.asteroids[i].sf==0) && (game.asteroids[i].AbweichungZ<15)) ||
                                    ((game.asteroids[i].ok==2) && (game.asteroids[i].sf==15) && (game.asteroids[i].AbweichungZ<10)) ||
                                    ((game.asteroids[i].ok==2) && (game.asteroids[i].sf==14) && (game.asteroids[i].AbweichungZ<5)) ||
                                    ((game.asteroids[i].ok<2) && (game.asteroids[i].sf==0) && (game.asteroids[i].AbweichungZ<7)) ||
                                    ((game.asteroids[i].ok<2) && (game.asteroids[i].sf==15) && (game.asteroids[i].AbweichungZ<5)) ||
                                    ((game.asteroids[i].ok<2) && (game.asteroids[i].sf==14) && (game.asteroids[i].AbweichungZ<3))
                                     )
                                   && (game.asteroids[i].AbweichungZ<=72 && game.asteroids[i].AbweichungW<game.Winkel(game.asteroids[i].RadiusS,game.asteroids[i].AbstandMM))
                                   && (game.asteroids[i].AbweichungW>-game.Winkel(game.asteroids[i].RadiusS,game.asteroids[i].AbstandMM)))
                                {  
                                    // Only a candidate nearer than the best so far can replace
                                    // ZielSchuss.
                                    if (game.asteroids[i].AbweichungZ<Weitevor_ZielZ)
                                    {
                                        // sf 0 has four slots; a negative Schuss value marks a
                                        // free slot, and calc_Treffer must stay under 4.
                                        if (game.asteroids[i].sf==0 && game.calc_Treffer(i)<4 && (game.asteroids[i].Schuss1<0 ||
                                                                                                game.asteroids[i].Schuss2<0 ||
                                                                                                game.asteroids[i].Schuss3<0 ||
                                                                                                game.asteroids[i].Schuss4<0))
                                        {
                                            game.ZielSchuss=i;
                                            Weitevor_ZielZ=game.asteroids[i].AbweichungZ;
                                        }
                                        // sf 15 uses three slots and allows calc_Treffer up to 2.
                                        if (game.asteroids[i].sf==15 && game.calc_Treffer(i)<3 && (game.asteroids[i].Schuss1<0 ||
                                                                                                    game.asteroids[i].Schuss2<0 ||
                                                                                                    game.asteroids[i].Schuss3<0))
                                        {
                                            game.ZielSchuss=i;
                                            Weitevor_ZielZ=game.asteroids[i].AbweichungZ;
                                        }
                                        // sf 14 uses only Schuss1 and is chosen only when
                                        // calc_Treffer is 0.
                                        if (game.asteroids[i].sf==14 && game.calc_Treffer(i)==0 && (game.asteroids[i].Schuss1<0))
                                        {
                                            game.ZielSchuss=i;
                                            Weitevor_ZielZ=game.asteroids[i].AbweichungZ;
                                        }
                                    }
                                }
                            }
                            // The saucer replaces any asteroid choice when its AbweichungZ is
                            // smaller, its single Schuss slot is free, calc_Treffer(-2) is 0 and
                            // its angle deviation is within ±Winkel; -2 is the saucer's index in
                            // both ZielSchuss and ZielDrehung.
                            if  ( game.saucer_present && game.calc_Treffer(-2)==0 && game.saucer.Schuss<0 &&
                                game.saucer.AbweichungZ<Weitevor_ZielZ  && game.saucer.AbweichungW<game.Winkel(game.saucer.RadiusS,game.saucer.AbstandMM) &&
                                (game.saucer.AbweichungW>-game.Winkel(game.saucer.RadiusS,game.saucer.AbstandMM))
                               )
                            {
                                game.ZielSchuss=-2;
                                Weitevor_ZielZ=game.saucer.AbweichungZ;
                            }
                        }   
                        // The turn target is the asteroid with the smallest danger that still has
                        // a free slot for its sf.
                        for (int i=0;i<game.nasteroids;i++)
                        {
                            if (game.asteroids[i].danger<Weitevor_ZielD)
                            {
                                // A locked asteroid can stay the turn target even when
                                // calc_Treffer already counts a hit on it, so the ship keeps
                                // turning toward it.
                                if (game.asteroids[i].sf==0 && (game.calc_Treffer(i)<1 || game.asteroids[i].Ziel_Lock>0) && 
                                    (game.asteroids[i].Schuss1<0 || game.asteroids[i].Schuss2<0 || game.asteroids[i].Schuss3<0 || game.asteroids[i].Schuss4<0))
                                {
                                    Weitevor_ZielD=game.asteroids[i].danger;
                                    game.ZielDrehung=i;
                                }
                                if (game.asteroids[i].sf==15 && (game.calc_Treffer(i)<1 || game.asteroids[i].Ziel_Lock>0) && 
                                    (game.asteroids[i].Schuss1<0 || game.asteroids[i].Schuss2<0 || game.asteroids[i].Schuss3<0))
                                {
                                    Weitevor_ZielD=game.asteroids[i].danger;
                                    game.ZielDrehung=i;
                                }
                                if (game.asteroids[i].sf==14 && (game.calc_Treffer(i)<1) && (game.asteroids[i].Schuss1<0))
                                {
                                    Weitevor_ZielD=game.asteroids[i].danger;
                                    game.ZielDrehung=i;
                                }
                            }
                        }
                        // Choosing a fresh sf 0 target locks it for 4 plus the rounded DLatenz
                        // frames; DLatenz 1.6 rounds to 2, giving Ziel_Lock 6.
                        if (game.asteroids[game.ZielDrehung].sf==0 && game.calc_Treffer(game.ZielDrehung)<1 && 
                                    (game.asteroids[game.ZielDrehung].Schuss1<0 || game.asteroids[game.ZielDrehung].Schuss2<0 || game.asteroids[game.ZielDrehung].Schuss3<0 || game.asteroids[game.ZielDrehung].Schuss4<0))
                        {
                            game.asteroids[game.ZielDrehung].Ziel_Lock=4+(int)Math.Round(game.DLatenz);
                        }
                        // Choosing a fresh sf 15 target locks it for 2 plus the rounded DLatenz.
                        if (game.asteroids[game.ZielDrehung].sf==15 && game.calc_Treffer(game.ZielDrehung)<1 && 
                                    (game.asteroids[game.ZielDrehung].Schuss1<0 || game.asteroids[game.ZielDrehung].Schuss2<0 || game.asteroids[game.ZielDrehung].Schuss3<0 || game.asteroids[game.ZielDrehung].Schuss4<0))
                        {
                            game.asteroids[game.ZielDrehung].Ziel_Lock=2+(int)Math.Round(game.DLatenz);
                        }
                        // ZielDrehung 99 means no asteroid was chosen; the saucer then becomes the
                        // turn target when it can still be hit.
                        if (game.saucer_present && game.saucer.Schuss<0 && game.calc_Treffer(-2)==0 && game.ZielDrehung==99)
                        {
                            game.ZielDrehung=-2;
                        }
                        // With saucer_size 14 the saucer takes the turn target even over a chosen
                        // asteroid.
                        if (game.saucer_present && game.saucer.Schuss<0 && game.calc_Treffer(-2)==0 && game.saucer_size==14)
                        {
                            game.ZielDrehung=-2;
                        }
                        if (game.ZielSchuss!=game.ZielDrehung && game.ZielAsteroidSF(game.ZielDrehung)>=0 && game.ZielAsteroidSF(game.ZielSchuss)<0)
                        {
                        }
                        // The neighbouring sync values wrap within 0..255: 255 + 1 becomes 0 and 0
                        // - 1 becomes 255.
                        SSync=game.SSync;
                        vSSync= SSync+1;
                        if (vSSync>255) vSSync=0;
                        nSSync=SSync-1;
                        if (nSSync<0) nSSync=255;
                       // WVorher is the angle deviation at SSync, WAktuell at SSync + 1 and
                       // WNachher at SSync - 1; all three are 0 when there is no turn target.
                       if (game.ZielDrehung<99)
                       {
                           WVorher=game.Abweichung_W(game.ZielDrehung,SSync,game.Latenz);
                           WAktuell=game.Abweichung_W(game.ZielDrehung,vSSync,game.Latenz);
                           WNachher=game.Abweichung_W(game.ZielDrehung,nSSync,game.Latenz);
                       }
                       else
                       {
                           WVorher=0;
                           WAktuell=0;
                           WNachher=0;
                       }
                    // When getroffen reports a hit and no hyperspace is counting down, hyperspace
                    // is pressed and HPause is set to 4; each later frame lowers HPause by one.
                    if (game.HPause<=0) 
                    {
                        if (game.getroffen())
                        {
                        keysPacket.hyperspace(true);
                        game.HPause=4;
                        }
                    }
                    else game.HPause=game.HPause-1;
                                     
                    // HPause == 4 only in the frame that pressed hyperspace, so that frame sets no
                    // turn or fire keys.
                    if ( (game.nasteroids>0 || game.saucer_present) && game.HPause!=4)
                    {
                        // Auslastung adds the number of own shots each frame and AuslastungZ
                        // counts those frames; the AL figure is Auslastung * 2500 / 97 /
                        // AuslastungZ.
                        game.Auslastung=game.Auslastung+game.nshots_eigen;
                        game.AuslastungZ=game.AuslastungZ+1;

                        // Saucer target: with a negative deviation the ship turns right if one
                        // step forward in sync makes it smaller; with a positive one it turns left
                        // if one step back does. AddSync records the direction, +1 or -1.
                        if (game.ZielDrehung<0)
                        {
                            if (WVorher<0 && Math.Abs(WAktuell)<Math.Abs(WVorher))
                            {
                                keysPacket.right(true);
                                game.AddSync=1;
                            }
                            if (WVorher>0 && Math.Abs(WNachher)<Math.Abs(WVorher))
                            {
                               keysPacket.left(true);
                               game.AddSync=-1;
                            }
                        }
                        if (game.ZielDrehung>=0 && game.ZielDrehung<99)
                        {
                            // Without force flags the same deviation test is used; a set
                            // ForceRechts or ForceLinks turns that way without testing.
                            if (!game.asteroids[game.ZielDrehung].ForceLinks && !game.asteroids[game.ZielDrehung].ForceRechts)
                            {
                                if (WVorher<0 && Math.Abs(WAktuell)<Math.Abs(WVorher))
                                {
                                    keysPacket.right(true);
                                    game.AddSync=1;
                                }
                                if (WVorher>0 && Math.Abs(WNachher)<Math.Abs(WVorher))
                                {
                                   keysPacket.left(true);
                                   game.AddSync=-1;
                                }
                            }
                            else
                            {
                                if (game.asteroids[game.ZielDrehung].ForceRechts)
                                {
                                    keysPacket.right(true);
                                    game.AddSync=1;
                                }
                                if (game.asteroids[game.ZielDrehung].ForceLinks)
                                {
                                    keysPacket.left(true);
                                    game.AddSync=-1;
                                }
                            }
                        }
                        // pause makes fire alternate: a frame that fires sets it, and the next
                        // frame with a ship clears it without firing, so fire is pressed at most
                        // every second frame.
                        if (!game.pause)
                        {
                        // Firing at an asteroid records the shot in its first free slot, so the
                        // selection rules above see that slot as used in later frames.
                        if (game.Schiffe<50 && game.ZielSchuss>=0 && game.ZielSchuss<99)   //Feuern
                        {
                            keysPacket.fire(true);
                            game.pause=true;
                            game.Schüsse=game.Schüsse+1;
                            bool fein=false;
                            // The slot value is AbweichungZ, but values above 10 are capped at 10
                            // plus the truncated DLatenz: AbweichungZ 25 with DLatenz 1.7 stores
                            // 11, and AbweichungZ 6 stores 6.
                            int eintrag=game.asteroids[game.ZielSchuss].AbweichungZ;
                            if (eintrag>10) eintrag=10+(int)game.DLatenz;
                            // The fein flag makes only the first free slot, in order Schuss1 to
                            // Schuss4, take the entry.
                            if (!fein && game.asteroids[game.ZielSchuss].Schuss1<0)
                            {
                                game.asteroids[game.ZielSchuss].Schuss1=eintrag;
                                fein=true;
                            }
                            if (!fein && game.asteroids[game.ZielSchuss].Schuss2<0)
                            {
                                game.asteroids[game.ZielSchuss].Schuss2=eintrag;
                                fein=true;
                            }
                            if (!fein && game.asteroids[game.ZielSchuss].Schuss3<0)
                            {
                                game.asteroids[game.ZielSchuss].Schuss3=eintrag;
                                fein=true;
                            }
                            if (!fein && game.asteroids[game.ZielSchuss].Schuss4<0)
                            {
                                game.asteroids[game.ZielSchuss].Schuss4=eintrag;
                                fein=true;
                            }
                        }
                        // The saucer's single Schuss slot gets the same capped value.
                        if (game.Schiffe<50 && game.ZielSchuss==-2)   //Feuern
                        {
                            int eintrag=game.saucer.AbweichungZ;
                            if (eintrag>10) eintrag=10+(int)game.DLatenz;
                            keysPacket.fire(true);
                            game.pause=true;
                            game.saucer.Schuss=eintrag;
                            game.Schüsse=game.Schüsse+1;
                        }
                        }     
                        else game.pause=false;
                    }
                    // With no asteroids and no saucer, the ship only turns until its heading is
                    // within 1 of a target angle chosen from its position.
                    if (game.nasteroids==0 && !game.saucer_present)
                    {
                        // When ship_x and ship_y are both 11524 the target angle is 0.
                        if (game.ship_x==11524 && game.ship_y==11524)
                        {
                            if (game.WinkelDifferenz(0,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))>1)
                            {
                                keysPacket.right(true);
                                game.AddSync=1;
                            }
                            if (game.WinkelDifferenz(0,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))<-1)
                            {
                                keysPacket.left(true);
                                game.AddSync=-1;
                            }
                        }
                        // Picks which distance is smaller: 512 minus the horizontal offset from
                        // 512, or 384 minus the vertical offset. Example: x 100, y 512 gives 100 <
                        // 384, so with x < 512 the target is 270; x 512, y 100 gives 512 against
                        // -28, so with y < 512 it is 180.
                        if (512-Math.Abs(game.ship_x-512)<(384-Math.Abs(game.ship_y-512)))
                        {
                            if (game.ship_x<512)
                            {
                                if (game.WinkelDifferenz(270,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))>1)
                                {
                                    keysPacket.right(true);
                                    game.AddSync=1;
                                }
                                if (game.WinkelDifferenz(270,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))<-1)
                                {
                                    keysPacket.left(true);
                                    game.AddSync=-1;
                                }
                            }
                            if (game.ship_x>512)
                            {
                                if (game.WinkelDifferenz(90,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))>1)
                                {
                                    keysPacket.right(true);
                                    game.AddSync=1;
                                }
                                if (game.WinkelDifferenz(90,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))<-1)
                                {
                                    keysPacket.left(true);
                                    game.AddSync=-1;
                                }
                            }
                        }
                        else
                        {
                            if (game.ship_y<512)
                            {
                                if (game.WinkelDifferenz(180,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))>1)
                                {
                                    keysPacket.right(true);
                                    game.AddSync=1;
                                }
                                if (game.WinkelDifferenz(180,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))<-1)
                                {
                                    keysPacket.left(true);
                                    game.AddSync=-1;
                                }
                            }
                            if (game.ship_y>512)
                            {
                                if (game.WinkelDifferenz(0,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))>1)
                                {
                                    keysPacket.right(true);
                                    game.AddSync=1;
                                }
                                if (game.WinkelDifferenz(0,game.Winkel(game.SYNC.get_ship_dx(game.SSync),game.SYNC.get_ship_dy(game.SSync)))<-1)
                                {
                                    keysPacket.left(true);
                                    game.AddSync=-1;
                                }
                            }
                        }

                    }
                        // The console is redrawn only when the ship is on screen.
                        Ausgabe(game);
                    }
                    else game.pause=false;
                    // The summary line is written once when AnzFrames reaches FrameLimit; adding 1
                    // moves it past the limit so the line is not written again in frames that do
                    // not advance the count.
                    if (game.AnzFrames==game.FrameLimit)
                    {
                       FileWrite.Main(DateTime.Now.ToString()+" Frames: "+game.AnzFrames.ToString("00000")+
                             " Punkte: "+(game.Punkte+game.HTPunkte*100000).ToString("00000000")+
                             " Leben: "+game.Schiffe.ToString("00")+
                             " Minleben: "+game.MinSchiffe.ToString("0")+
                             " SprüngeA: "+game.JumpsA.ToString("00")+
                             " SprüngeS: "+game.JumpsS.ToString("00")+
                             " SprüngeU: "+game.JumpsU.ToString("00")+
                             " Schüsse: "+game.Schüsse.ToString("0000")+
                             " AL: "+((game.Auslastung*2500/97)/game.AuslastungZ).ToString("000")+
                             " LF: "+game.LostFrames.ToString("00000")+
                             " MaxL: "+game.MaxLatenz.ToString("0")+
                             " AnzSyncErr: "+game.AnzSyncErr.ToString("00000"));
                       game.AnzFrames=game.AnzFrames+1;
                    }
                    // Marks this pass as having handled a frame, which makes the next pass advance
                    // the ping and send the keys set above.
                    loop=0;
                }
            }
        }

        /// <summary>
        /// Rebuilds the objects of one frame from its display-list words: it first calls
        /// game.reset, then reads asteroids, saucer, shots, score digits, ship count and ship
        /// position and direction into game. Parsing stops at the first word whose opcode is 11, 13
        /// or 14.
        /// </summary>
        private void InterpretScreen(FramePacket packet, GameStatus game)
        {
            ushort[] vectorram2 = packet.vectorram2;
            int xa=0;
            int ya=0;
            int dx=0;
            int dy=0;
            int dx_=0;
            int dy_=0;
            int phase=0;
            int groesse=0;
            // AltSchiffe keeps the previous ship count before reset.
            game.AltSchiffe=game.Schiffe;
            game.reset();
            // Frames whose second vectorram byte is neither 224 nor 226 are left at the reset
            // state.
            if ((packet.vectorram[1]!=224) && (packet.vectorram[1]!=226)) return;
            // Starts at word 1 and stops at word 512 at the latest; two-word instructions advance
            // i an extra time at the end of the pass.
            for (int i=1;i<513;i++)
            {
                // The opcode is the top four bits of the word.
                int opcode=vectorram2[i]>>12;
                 switch (opcode)
                 {
                   // Opcode 10 sets the current position: ya from the low 10 bits of this word, xa
                   // from the low 10 bits of the next word, and groesse from that word's top four
                   // bits.
                   case 10:
                       ya = vectorram2[i] & 1023;
                       xa = vectorram2[i+1] & 1023;
                       groesse=vectorram2[i+1]>>12;
                       break;
                   case 11:
                       return;
                   case 12:
                      // Opcode 12 compares the low 12 bits of the word with fixed addresses; each
                      // matching address records an object at the current position.
                      int adr = vectorram2[i] & 4095;
                      switch (adr)
                      {
                        // Four addresses each add an asteroid with type 1 to 4 at the current
                        // position and groesse.
                        case 0x08f3 :
                           game.asteroids[game.nasteroids++].set(xa,ya,1,groesse);
                           break;
                        case 0x08ff :
                           game.asteroids[game.nasteroids++].set(xa,ya,2,groesse);
                           break;
                        case 0x090d :
                           game.asteroids[game.nasteroids++].set(xa,ya,3,groesse);
                           break;
                        case 0x091a :
                           game.asteroids[game.nasteroids++].set(xa,ya,4,groesse);
                           break;
                        case 0x0929 :
                           game.saucer_present=true;
                           game.saucer_x=xa;
                           game.saucer_y=ya;
                           game.saucer_size=groesse;
                           break;

                        // Digits count only at ya 876 and xa below 480, and each one is appended:
                        // the digits 1, 2, 0 in order make 1, 12, then 120.
                        case 0x0b2e :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+1;
                           break;

                        case 0x0b32 :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+2;
                           break;

                        case 0x0b3a :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+3;
                           break;

                        case 0x0b41 :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+4;
                           break;

                        case 0x0b48 :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+5;
                           break;

                        case 0x0b4f :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+6;
                           break;

                        case 0x0b56 :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+7;
                           break;

                        case 0x0b5b :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+8;
                           break;

                        case 0x0b63 :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10+9;
                           break;

                        case 0x0add :
                           if (ya==876 && xa<480) game.Punkte=game.Punkte*10;
                           break;

                        // Schiffe goes up by one for each occurrence of this address in the frame.
                        case 0x0a6d :
                           game.Schiffe=game.Schiffe+1;
                           break;
                      }
                      break;
                    case 13:
                      return;
                    case 14:
                      return;
                    case 15:
                      break;
                    default:
                      // Default opcodes 0 to 9 are two-word vectors: bit 1024 is the sign and the
                      // low 10 bits the length, so a low part of 0x405 gives -5.
                      dy = vectorram2[i] & 1023;
                      if ((vectorram2[i] & 1024)!=0) dy=-dy;
                      dx = vectorram2[i+1] & 1023;
                      if ((vectorram2[i+1] & 1024)!=0) dx=-dx;
                      int linecoden = vectorram2[i+1]>>12;
                      // A zero-length vector whose second word has 15 in its top four bits records
                      // a shot at the current position.
                      if (dy == 0 && dx == 0 && linecoden==15)
                      {
                          game.shots[game.nshots++].set(xa,ya);
                      }
                      // The ship is two consecutive opcode-6 vectors with top nibble 12 and
                      // nonzero dx and dy; the first is stored, and the second sets the ship's
                      // position and a direction equal to the first vector minus the second.
                      if ((opcode==6) && (linecoden==12) && (dy!=0) && (dx!=0))
                      {
                          switch (phase)
                          {
                              case 0 : 
                                  dx_=dx;
                                  dy_=dy;
                                  phase=phase+1;
                                 break;
                              case 1 : 
                                  game.ship_present=true;
                                  game.ship_x=xa;
                                  game.ship_y=ya;
                                  game.ship_dx=dx_-dx;
                                  game.ship_dy=dy_-dy;
                                  phase=phase+1;
                                 break;
                          }
                      }

                      // Any other vector that arrives between the two ship vectors starts the
                      // match again; once phase is 2, no later vector changes the ship.
                      if (!((opcode==6) && (linecoden==12) && (dy!=0) && (dx!=0)))
                      {
                          if (phase==1) phase=0;
                      }
                      break;
                }
                 // Opcode 10 and the vector opcodes use two words, so the extra increment skips
                 // the second word.
                 if ((opcode <= 10)) i++;
                 if ((opcode == 14)) i++;
            }
        }

        /// <summary>
        /// Returns null when nothing is waiting or the receive fails, and the main loop counts that
        /// as an empty poll.
        /// ÜbertragungOK keeps the outcome of the last receive for the status line.
        /// </summary>
        public FramePacket ReceivePacket()
        {
            // With no data waiting this returns at once, so Run never blocks here.
            if (mySocket.Available == 0)
                return null;

            EndPoint senderRemote = new IPEndPoint(server_ip, 1979);
            // The buffer is sized to the bytes waiting, and ReceiveFrom fills it with one datagram
            // and updates senderRemote.
            byte[] buffer = new byte[mySocket.Available];
            try
            {
                mySocket.ReceiveFrom(buffer, ref senderRemote);
                ÜbertragungOK=true;
            }
            catch (Exception)
            {
                ÜbertragungOK=false;
                return null;
            }
            return FramePacket.FromByteArray(buffer);
        }

        /// <summary>
        /// Sends the keys packet as one datagram to the server on port 1979.
        /// </summary>
        private void SendPacket(KeysPacket packet)
        {
            byte[] buf = packet.ToByteArray();
            mySocket.SendTo(buf, buf.Length,
                SocketFlags.None, new IPEndPoint(server_ip, 1979));
        }

        /// <summary>
        /// Same as SendPacket but with the name form of the packet; Run sends it just before the
        /// keys.
        /// </summary>
        private void SendPacketName(KeysPacket packet)
        {
            byte[] buf = packet.ToByteArrayName();
            mySocket.SendTo(buf, buf.Length,
                SocketFlags.None, new IPEndPoint(server_ip, 1979));
        }

        private void GameRunde(GameStatus game, KeysPacket keys)
        {
            bool fein;
            if (game.nasteroids!=0 || game.saucer_present)
            {
                fein=true;
            }
        }


        /// <summary>
        /// Draws the fixed console layout with labels and zero placeholders; the value fields start
        /// right after each label, for example "Sekunden: " at column 1 puts the value at column
        /// 11, where Ausgabe writes it.
        /// </summary>
        private void Ausgabe_Init(GameStatus game)
        {
            System.Console.SetCursorPosition(1,1);
            System.Console.WriteLine("Sekunden: 000000      Frame: 0000000      Punkte: 00000000        Punkte pro Frame: 0,000      Hochrechnung: 000000");
            System.Console.SetCursorPosition(1,3);
            System.Console.WriteLine("Jumps Asteroid: 000");
            System.Console.SetCursorPosition(1,4);
            System.Console.WriteLine("Jumps Schüsse:  000");
            System.Console.SetCursorPosition(1,5);
            System.Console.WriteLine("Jumps Ufo:      000");
            System.Console.SetCursorPosition(23,3);
            System.Console.WriteLine("Schiffe:      000");
            System.Console.SetCursorPosition(23,4);
            System.Console.WriteLine("Lost Schiffe: 000");
            System.Console.SetCursorPosition(23,5);
            System.Console.WriteLine("Max/Min:  000/000");
            System.Console.SetCursorPosition(43,3);
            System.Console.WriteLine("Aktuelle Latenz:  000");
            System.Console.SetCursorPosition(43,4);
            System.Console.WriteLine("verlorene Frames: 000");
            System.Console.SetCursorPosition(43,5);
            System.Console.WriteLine("Anzahl Asteroids: 000");
            System.Console.SetCursorPosition(67,3);
            System.Console.WriteLine("Maximale Latenz:  000            D-Latenz: 0,000");
            System.Console.SetCursorPosition(67,4);
            System.Console.WriteLine("Max verl. Frames: 000         Lost Frames: 00000");
            System.Console.SetCursorPosition(67,5);
            System.Console.WriteLine("Max A. Asteroids: 000             Schüsse: 00000");
            System.Console.SetCursorPosition(1,8);
            // Row 8 shows the ship values under the header drawn on row 7.
            System.Console.WriteLine(game.ship_x.ToString("0000")+" "+
                                       game.ship_y.ToString("0000")+" "+
                                       game.ship.dx.ToString("+0000;-0000")+" "+
                                       game.ship.dy.ToString("+0000;-0000")+" "+
                                       game.ship_dx.ToString("+0000;-0000")+" "+
                                       game.ship_dy.ToString("+0000;-0000")+" "+
                                       game.SSync.ToString("000")+" "+
                                       game.ship_present.ToString()+" ");
            System.Console.SetCursorPosition(1,11);
            System.Console.WriteLine(game.saucer_x.ToString("0000")+" "+
                                       game.saucer_y.ToString("0000")+" "+
                                       game.saucer.dx.ToString("+0000;-0000")+" "+
                                       game.saucer.dy.ToString("+0000;-0000")+" "+
                                       game.saucer.AbstandMM.ToString("0000")+" "+
                                       game.saucer.AbstandH.ToString("0000")+" "+
                                       game.saucer_size.ToString("00")+" "+
                                       game.saucer.danger.ToString("0000")+" "+
                                       game.saucer.Schuss.ToString("00;-0")+" "+
                                       game.saucer.ZSumme.ToString("000")+" "+
                                       game.saucer.ZDrehung.ToString("00")+" "+
                                       game.saucer_present.ToString()+" ");
            System.Console.SetCursorPosition(93,41);
            System.Console.Write(" ESync Synchron: "+(game.Synchron.ToString())+" ");
            System.Console.SetCursorPosition(93,43);
            System.Console.Write(" ESync Fehler:   "+(game.AnzSyncErr.ToString("00000")));
            System.Console.SetCursorPosition(93,45);
            System.Console.Write(" ESync vorher:   "+(game.ESyncVorher.ToString("000")));
            System.Console.SetCursorPosition(93,46);
            System.Console.Write(" ESync nachher:  "+(game.ESync.ToString("000")));
            System.Console.SetCursorPosition(93,47);
            System.Console.Write(" SSync Vorschau: "+(game.SSync.ToString("000")));
            for (int i=0;i<26;i++)
            {
                System.Console.SetCursorPosition(1,14+i);
               System.Console.WriteLine("0000 0000 +0000 +0000 0000 0000 00 0000 0000 9999 -1 -1 -1 -1 0 0 000 000 000 000   ");
                System.Console.SetCursorPosition(85,13+i+1);
               System.Console.WriteLine((i+1).ToString("00")+" 00000 000000 00 00 0,000 000");
            }
            System.Console.SetCursorPosition(83,11);
            System.Console.WriteLine(" ");
            for (int i=0;i<6;i++)
            {
                System.Console.SetCursorPosition(1,42+i);
               if (game.shots[i].y==0) System.Console.WriteLine("0000 0000 +000 +000 0000 0000 0000 0000 0000 0000 0000 0 0 00 00");
            }
            System.Console.SetCursorPosition(1,49);
            System.Console.Write("IP-Adresse: "+server_ip.ToString());
            System.Console.SetCursorPosition(40,49);
            System.Console.Write("Loop: ");
            System.Console.SetCursorPosition(1,7);
            System.Console.WriteLine("SH_X SH_Y SH_DX SH_DY S_DRX S_DRY SYN");
            System.Console.SetCursorPosition(1,10);
            System.Console.WriteLine("UF_X UF_Y UF_DX UF_DY A_MM AB_H SF DANG S1 ZSU DR");
            System.Console.SetCursorPosition(1,13);
            System.Console.WriteLine("AS_X AS_Y AS_DX AS_DY A_MM AB_H SF ZYKL MABS DANG S1 S2 S3 S4 O L ABZ ZEN DRE ZSU");
            System.Console.SetCursorPosition(1,41);
            System.Console.WriteLine("SH_X SH_Y S_DX S_DY A_MM ABST AB_H ZYKL MABS LIVE MLIV O E ZI ZZ");
            System.Console.SetCursorPosition(85,13);
            System.Console.WriteLine("RU Frame Punkte LI JU DURCH AUS");
        }

        /// <summary>
        /// Writes the current values into the fields laid out by Ausgabe_Init and redraws the ship,
        /// saucer, asteroid and shot tables.
        /// </summary>
        private void Ausgabe(GameStatus game)
        {
            double Punkte_pro_Frame=0;
            int Unterschied_zu_3=0;
            if (game.AnzFrames>0) 
            {
                // Points per frame include 100000 per display wrap. Multiplied by FrameLimit this
                // gives the projection shown at column 110.
                Punkte_pro_Frame=(game.Punkte+(double)game.HTPunkte*100000)/game.AnzFrames;
                // Counts the ships expected from score, starting from 3 with one more per 10000
                // points, minus the ships left; with 25000 points and 4 ships: 25000 / 10000 = 2,
                // and 2 + 3 - 4 = 1.
                Unterschied_zu_3=((game.Punkte+(int)game.HTPunkte*100000)/10000)+3-game.Schiffe;
            }
            System.Console.SetCursorPosition(11,1);
            System.Console.WriteLine(Sekunden.ToString("000000"));
            System.Console.SetCursorPosition(30,1);
            System.Console.WriteLine(game.AnzFrames.ToString("0000000"));
            System.Console.SetCursorPosition(51,1);
            System.Console.WriteLine((game.Punkte+(int)game.HTPunkte*100000).ToString("00000000"));
            System.Console.SetCursorPosition(85,1);
            System.Console.WriteLine(Punkte_pro_Frame.ToString("f3"));
            System.Console.SetCursorPosition(110,1);
            System.Console.WriteLine((Punkte_pro_Frame*game.FrameLimit).ToString("000000"));
            System.Console.SetCursorPosition(17,3);
            System.Console.WriteLine(game.JumpsA.ToString("000"));
            System.Console.SetCursorPosition(17,4);
            System.Console.WriteLine(game.JumpsS.ToString("000"));
            System.Console.SetCursorPosition(17,5);
            System.Console.WriteLine(game.JumpsU.ToString("000"));
            System.Console.SetCursorPosition(37,3);
            System.Console.WriteLine(game.Schiffe.ToString("000"));
            System.Console.SetCursorPosition(37,4);
            System.Console.WriteLine(Unterschied_zu_3.ToString("000"));
            System.Console.SetCursorPosition(33,5);
            System.Console.WriteLine(game.MaxSchiffe.ToString("000")+"/"+game.MinSchiffe.ToString("000"));
            System.Console.SetCursorPosition(60,3);
            System.Console.WriteLine(game.Latenz.ToString(" 000;-000"));
            System.Console.SetCursorPosition(60,4);
            System.Console.WriteLine(game.Frames.ToString(" 000;-000"));
            System.Console.SetCursorPosition(60,5);
            System.Console.WriteLine(game.nasteroids.ToString(" 00"));
            System.Console.SetCursorPosition(84,3);
            System.Console.WriteLine(game.MaxLatenz.ToString(" 000;-000"));
            System.Console.SetCursorPosition(110,3);
            System.Console.WriteLine(game.DLatenz.ToString("f3"));
            System.Console.SetCursorPosition(84,4);
            System.Console.WriteLine(game.MaxFrames.ToString(" 000;-000"));
            System.Console.SetCursorPosition(110,4);
            System.Console.WriteLine(game.LostFrames.ToString("00000"));
            System.Console.SetCursorPosition(84,5);
            System.Console.WriteLine(game.MaxAsteroiden.ToString(" 00"));
            System.Console.SetCursorPosition(110,5);
            System.Console.WriteLine(game.Schüsse.ToString("00000"));
            System.Console.SetCursorPosition(1,8);
            System.Console.WriteLine(game.ship_x.ToString("0000")+" "+
                                       game.ship_y.ToString("0000")+" "+
                                       game.ship.dx.ToString("+0000;-0000")+" "+
                                       game.ship.dy.ToString("+0000;-0000")+" "+
                                       game.ship_dx.ToString("+0000;-0000")+" "+
                                       game.ship_dy.ToString("+0000;-0000")+" "+
                                       game.SSync.ToString("000")+" "+
                                       game.ship_present.ToString()+" ");
            System.Console.SetCursorPosition(1,11);
            System.Console.WriteLine(game.saucer_x.ToString("0000")+" "+
                                       game.saucer_y.ToString("0000")+" "+
                                       game.saucer.dx.ToString("+0000;-0000")+" "+
                                       game.saucer.dy.ToString("+0000;-0000")+" "+
                                       game.saucer.AbstandMM.ToString("0000")+" "+
                                       game.saucer.AbstandH.ToString("0000")+" "+
                                       game.saucer_size.ToString("00")+" "+
                                       game.saucer.danger.ToString("0000")+" "+
                                       game.saucer.Schuss.ToString("00;-0")+" "+
                                       game.saucer.ZSumme.ToString("000")+" "+
                                       game.saucer.ZDrehung.ToString("00")+" "+
                                       game.saucer_present.ToString()+" ");
            System.Console.SetCursorPosition(110,41);
            System.Console.Write(game.Synchron.ToString()+" ");
            System.Console.SetCursorPosition(110,43);
            System.Console.Write((game.AnzSyncErr.ToString("00000")));
            System.Console.SetCursorPosition(110,45);
            System.Console.Write((game.ESyncVorher.ToString("000")));
            System.Console.SetCursorPosition(110,46);
            System.Console.Write((game.ESync.ToString("000")));
            System.Console.SetCursorPosition(110,47);
            System.Console.Write((game.SSync.ToString("000")));
            // Always draws 26 rows; a slot with y 0 is drawn as the placeholder row, so old
            // entries do not stay on screen.
            for (int i=0;i<26;i++)
            {
                System.Console.SetCursorPosition(1,14+i);
                if (game.asteroids[i].y==0) System.Console.WriteLine("0000 0000 +0000 +0000 0000 0000 00 0000 0000 9999 -1 -1 -1 -1 0 0 000 000 000 000");
                else
                {
                    System.Console.WriteLine(game.asteroids[i].x.ToString("0000")+" "+
                                           game.asteroids[i].y.ToString("0000")+" "+
                                           game.asteroids[i].dx.ToString("+0000;-0000")+" "+
                                           game.asteroids[i].dy.ToString("+0000;-0000")+" "+
                                           game.asteroids[i].AbstandMM.ToString("0000")+" "+
                                           game.asteroids[i].AbstandH.ToString("0000")+" "+
                                           game.asteroids[i].sf.ToString("00")+" "+
                                           game.asteroids[i].Zyklen.ToString("0000")+" "+
                                           game.asteroids[i].MinAbstand.ToString("0000")+" "+
                                           game.asteroids[i].danger.ToString("0000")+" "+
                                           game.asteroids[i].Schuss1.ToString("00;-0")+" "+
                                           game.asteroids[i].Schuss2.ToString("00;-0")+" "+
                                           game.asteroids[i].Schuss3.ToString("00;-0")+" "+
                                           game.asteroids[i].Schuss4.ToString("00;-0")+" "+
                                           game.asteroids[i].ok.ToString("0")+" "+
                                           game.asteroids[i].Ziel_Lock.ToString("0")+" "+
                                           game.asteroids[i].AbweichungZ.ToString("000")+" "+
                                           game.asteroids[i].ZEntfernung.ToString("000")+" "+
                                           game.asteroids[i].ZDrehung.ToString("000")+" "+
                                           game.asteroids[i].ZSumme.ToString("000")+" "
                                           );
                }
                // A star at column 83 marks the current turn target, with row 11 used for the
                // saucer (-2).
                System.Console.SetCursorPosition(83,14+i);
                   if (game.ZielDrehung==i) System.Console.WriteLine("*");
                    else System.Console.WriteLine(" ");
             }
             System.Console.SetCursorPosition(83,11);
             if (game.ZielDrehung==-2) System.Console.WriteLine("*");
             else System.Console.WriteLine(" ");
             // Shots use the same rule: y 0 draws the placeholder row.
             for (int i=0;i<6;i++)
             {
                System.Console.SetCursorPosition(1,42+i);
                if (game.shots[i].y==0) System.Console.WriteLine("0000 0000 +000 +000 0000 0000 0000 0000 0000 0000 0000 0 0 00 00");
                else
                {
                    System.Console.WriteLine(game.shots[i].x.ToString("0000")+" "+
                                       game.shots[i].y.ToString("0000")+" "+
                                       game.shots[i].dx.ToString("+000;-000")+" "+
                                       game.shots[i].dy.ToString("+000;-000")+" "+
                                       game.shots[i].AbstandMM.ToString("0000")+" "+
                                       game.shots[i].Abstand.ToString("0000")+" "+
                                       game.shots[i].AbstandH.ToString("0000")+" "+
                                       game.shots[i].Zyklen.ToString("0000")+" "+
                                       game.shots[i].MinAbstand.ToString("0000")+" "+
                                       game.shots[i].Zyklus.ToString("0000")+" "+
                                       game.shots[i].MaxZyklus.ToString("0000")+" "+
                                       game.shots[i].ok.ToString("0")+" "+
                                       game.shots[i].eigen.ToString("0")+" "+
                                       game.shots[i].Ziel.ToString("00;-0")+" "+
                                       game.shots[i].ZielZ.ToString("00"));
               }
             }
        }

        /// <summary>
        /// Writes the same figures as Ausgabe through FileWrite.Frame, but lists only the
        /// nasteroids asteroids and nshots shots that are present, and ends with an empty line.
        /// </summary>
        private void AusgabeFile(GameStatus game)
        {
            double Punkte_pro_Frame=0;
            int Unterschied_zu_3=0;
            if (game.AnzFrames>0) 
            {
                Punkte_pro_Frame=(game.Punkte+(double)game.HTPunkte*100000)/game.AnzFrames;
                Unterschied_zu_3=((game.Punkte+(int)game.HTPunkte*100000)/10000)+3-game.Schiffe;
            }
            FileWrite.Frame("Sekunden: "+Sekunden.ToString("000000")+
                                  "      Frame: "+game.AnzFrames.ToString("0000000")+
                                  "      Punkte: "+(game.Punkte+(int)game.HTPunkte*100000).ToString("00000000")+
                                  "        Punkte pro Frame: "+Punkte_pro_Frame.ToString("f3")+
                                  "      Hochrechnung: "+(Punkte_pro_Frame*game.FrameLimit).ToString("000000"));
            FileWrite.Frame("Schiff:   "+game.ship_x.ToString("0000")+" "+
                                       game.ship_y.ToString("0000")+" "+
                                       game.ship.dx.ToString("+0000;-0000")+" "+
                                       game.ship.dy.ToString("+0000;-0000")+" "+
                                       game.ship_dx.ToString("+0000;-0000")+" "+
                                       game.ship_dy.ToString("+0000;-0000")+" "+
                                       game.SSync.ToString("000")+" "+
                                       game.ship_present.ToString()+" ");
             for (int i=0;i<game.nasteroids;i++)
             {
                    FileWrite.Frame(game.asteroids[i].x.ToString("0000")+" "+
                                           game.asteroids[i].y.ToString("0000")+" "+
                                           game.asteroids[i].dx.ToString("+0000;-0000")+" "+
                                           game.asteroids[i].dy.ToString("+0000;-0000")+" "+
                                           game.asteroids[i].AbstandMM.ToString("0000")+" "+
                                           game.asteroids[i].AbstandH.ToString("0000")+" "+
                                           game.asteroids[i].sf.ToString("00")+" "+
                                           game.asteroids[i].Zyklen.ToString("0000")+" "+
                                           game.asteroids[i].MinAbstand.ToString("0000")+" "+
                                           game.asteroids[i].danger.ToString("0000")+" "+
                                           game.asteroids[i].Schuss1.ToString("00;-0")+" "+
                                           game.asteroids[i].Schuss2.ToString("00;-0")+" "+
                                           game.asteroids[i].Schuss3.ToString("00;-0")+" "+
                                           game.asteroids[i].Schuss4.ToString("00;-0")+" "+
                                           game.asteroids[i].ok.ToString("0")+" "+
                                           game.asteroids[i].Ziel_Lock.ToString("00")+" "+
                                           game.asteroids[i].AbweichungZ.ToString("000")+" "+
                                           game.asteroids[i].ZEntfernung.ToString("000")+" "+
                                           game.asteroids[i].ZDrehung.ToString("00")+" "+
                                           game.asteroids[i].ZSumme.ToString("000")+" "
                                           );
             }
             for (int i=0;i<game.nshots;i++)
             {
                FileWrite.Frame(game.shots[i].x.ToString("0000")+" "+
                                       game.shots[i].y.ToString("0000")+" "+
                                       game.shots[i].dx.ToString("+000;-000")+" "+
                                       game.shots[i].dy.ToString("+000;-000")+" "+
                                       game.shots[i].AbstandMM.ToString("0000")+" "+
                                       game.shots[i].Abstand.ToString("0000")+" "+
                                       game.shots[i].AbstandH.ToString("0000")+" "+
                                       game.shots[i].Zyklen.ToString("0000")+" "+
                                       game.shots[i].MinAbstand.ToString("0000")+" "+
                                       game.shots[i].Zyklus.ToString("0000")+" "+
                                       game.shots[i].MaxZyklus.ToString("0000")+" "+
                                       game.shots[i].ok.ToString("0")+" "+
                                       game.shots[i].eigen.ToString("0")+" "+
                                       game.shots[i].Ziel.ToString("00;-0")+" "+
                                       game.shots[i].ZielZ.ToString("00"));
             }
             FileWrite.Frame("");
        }


        /// <summary>
        /// Adds a line to the round table for a finished round: round number, frames since the last
        /// entry, total points, ships, all jumps, points per frame and the load figure.
        /// </summary>
        private void Ausgabe_Runde(GameStatus game)
        {
            double Punkte_pro_Frame=0;
            if (game.AnzFrames>120)
            {
                Punkte_pro_Frame=(game.Punkte+(double)game.HTPunkte*100000)/game.AnzFrames;
            }
            System.Console.SetCursorPosition(85,13);
            System.Console.WriteLine("RU Frame Punkte LI JU DURCH AUS");
            // Keeps AuslastungZ at least 1, because the load figure divides by it.
            if (game.AuslastungZ==0) game.AuslastungZ=1;
            if (game.AnzFrames>120 && (game.AnzFrames!=game.AnzFramesOld))
            {
                if (game.Runde<26)
                {
                    System.Console.SetCursorPosition(85,13+game.Runde);
                    System.Console.WriteLine(game.Runde.ToString("00")+" "+ 
                                                (game.AnzFrames-game.AnzFramesOld).ToString("00000")+" "+
                                                (game.Punkte+(int)game.HTPunkte*100000).ToString("000000")+" "+
                                                game.Schiffe.ToString("00")+" "+
                                                (game.JumpsA+game.JumpsS+game.JumpsU).ToString("00")+" "+
                                                Punkte_pro_Frame.ToString("f3")+" "+
                                                ((game.Auslastung*2500/97)/game.AuslastungZ).ToString("000"));
                   // Round 9 is also written to the file, prefixed with Test, which then grows by
                   // 4.
                   if (game.Runde==9)
                   {
                            FileWrite.Frame(game.Test.ToString("000")+" "+game.Runde.ToString("00")+" "+ (game.AnzFrames-game.AnzFramesOld).ToString("00000")+" "+
                                                (game.Punkte+(int)game.HTPunkte*100000).ToString("000000")+" "+
                                                game.Schiffe.ToString("00")+" "+
                                                (game.JumpsA+game.JumpsS+game.JumpsU).ToString("00")+" "+
                                                Punkte_pro_Frame.ToString("f3")+" "+
                                                ((game.Auslastung*2500/97)/game.AuslastungZ).ToString("000"));
                   }
                   if (game.Runde==9) game.Test=game.Test+4;
                   game.Runde=game.Runde+1;
                   game.AnzFramesOld=game.AnzFrames;
                }
            }
        }

        /// <summary>
        /// Redraws the bottom status line: the loop counter, the transfer state and one state word
        /// at column 70, then clears the state flags so each pass must set them again.
        /// </summary>
        private void Ausgabe_immer(GameStatus game)
        {
            System.Console.SetCursorPosition(46,49);
            System.Console.Write(loop.ToString("00000"));
            System.Console.SetCursorPosition(90,49);
            if (ÜbertragungOK) System.Console.Write("    Übertragung in Ordnung");
            else 
            {
                System.Console.Write(" Übertragung unterbrochen!");
                game.run=false;
                System.Console.SetCursorPosition(70,49);
                System.Console.Write("none     ");
            }
            
            // All three words go to the same position, so a later one overwrites an earlier one:
            // running wins over busy, and busy over game over.
            System.Console.SetCursorPosition(70,49);
            if (game.game_over) System.Console.Write("game over");
            System.Console.SetCursorPosition(70,49);
            if (game.busy) System.Console.Write("busy     ");
            System.Console.SetCursorPosition(70,49);
            if (game.run) System.Console.Write("running  ");
            System.Console.SetCursorPosition(0,0);
        
            // run is set only while a frame is handled, so the word shown reflects the pass before
            // this call.
            game.game_over=false;
            game.busy=false;
            game.run=false;
        }
        /// <summary>
        /// Finds a window by the class and title given, brings it to the front and sends the P key
        /// to it; if no such window exists it does nothing.
        /// </summary>
        private void SendP()
        {
            IntPtr hWnd = FindWindow("MAME", @"MAME: Asteroids (rev 2) [asteroid]");
               if (hWnd == IntPtr.Zero)
               {
                  return;
               }
               else
               {
                  SetForegroundWindow(hWnd);
               }
               System.Windows.Forms.SendKeys.SendWait("P");
        }
    }
}
