/*
 * Runs a coin-operated four-reel game in a WPF window. Credits arrive as "x" lines from a serial
 * controller or from the X key, and each credit starts a three-second countdown. Reels 2 to 4 then
 * spin on timers while reel 1 holds its last countdown symbol, until a stop signal ("s" or Enter)
 * or the end of play time freezes them. The four symbols are scored into a ticket count that is
 * written back over the serial port, and the credits and total plays are saved to config.xml.
 * After each game, either a 60-second bonus phase or an 8-second payout phase runs, and then the
 * idle attract cycle resumes. DispatcherTimers created in winload drive every step, and the serial
 * thread shares only two counters with them.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Interop;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Input;

namespace taken6
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Every storyboard field is filled in winload by FindResource lookups made after the
        /// timers are created.
        /// </summary>
        private Storyboard Storyboardlbldemo;
        private Storyboard Storyboardmegabonus;
        private Storyboard Storyboardthemxu;
        private Storyboard Storyboarddemo;
        private Storyboard Storyboardplaying;
        private Storyboard Storyboardgun;
        private Storyboard Storyboardtradiem;
        private Storyboard Storyboardsoundtradiem;
        private Storyboard Storyboardcoin;
        private Storyboard Storyboardtapthe;
        private Storyboard Storyboardbtn;
        
        /// <summary>
        /// Credits that are waiting to be played. A coin adds one, and each game start in ckeckcoin
        /// removes one.
        /// </summary>
        private int coin = 0;
        /// <summary>
        /// Configured length of one game in seconds. thoigianchoi counts down from this value and
        /// is reset to it in endgame.
        /// </summary>
        private int thoigian = 0;
        private int thoigianchoi = 0;
        private int ticket = 0;
        /// <summary>
        /// bonus is the configured base jackpot, and bonustam is the growing jackpot that four
        /// matching symbols pay. endgame raises bonustam by one per game and resets it to bonus
        /// when a bonus phase starts.
        /// </summary>
        private int bonus = 0;
        private int bonustam = 0;
        /// <summary>
        /// Payouts from tinhdiem. hinh3 is paid for exactly three matching symbols, hinh1 when all
        /// four differ, and hinh2 for every other mix, such as one or two pairs.
        /// </summary>
        private int hinh3 = 0;
        private int hinh2 = 0;
        private int hinh1 = 0;
        /// <summary>
        /// Number of games that reached the payout phase since the last bonus. It is compared with
        /// randombonus in endgame and with numofbonus in presstime1.
        /// </summary>
        private int countplaying = 0;
        private int numofbonus = 0;

        /// <summary>
        /// Nodes of config.xml are kept after loading so that capnhatthongtin_xu can write new
        /// values into the same document and save it.
        /// </summary>
        private XmlNode mynode;
        private XmlNode mythoigian;
        private XmlNode myxu;
        private XmlNode mydiem;
        private XmlNode mybonus;
        private XmlNode myhinh3;
        private XmlNode myhinh2;
        private XmlNode myhinh1;
        private XmlNode diembonus;
        private XmlNode sumplay;

        private XmlDocument mydoc = new XmlDocument();
        private int mysumplay = 0;

        /// <summary>
        /// The serial port is created in taoPort. getdata holds the most recent raw read, and it is
        /// written on the serial thread.
        /// </summary>
        private SerialPort sp1;
        private string getdata = "";

        /// <summary>
        /// The spin timers are created with a zero interval, so they tick as often as the
        /// dispatcher lets them and change the reel images continuously while a game or demo runs.
        /// </summary>
        private DispatcherTimer startgameTimer1;
        private DispatcherTimer startgameTimer3;
        private DispatcherTimer kiemtracoinTimer;
        private DispatcherTimer demnguocTimer;
        private DispatcherTimer countstopTimer;
        private DispatcherTimer getdatafromarduinoTimer;
        private DispatcherTimer tradiemTimer;
        private DispatcherTimer megabonusTimer;
        private DispatcherTimer playdemoTimer;
        /// <summary>
        /// allowdemo enables the attract cycle in ckeckcoin. allowbtnstart is true only while reels
        /// spin in a paid game, and it gates every way of ending a game.
        /// </summary>
        private bool allowdemo = false;
        private bool allowbtnstart = false;

        private int countmegabonus = 0;
        /// <summary>
        /// Ticks left in the payout phase, starting at 8. countdown is the start countdown and
        /// starts at 3. Both are reset after use.
        /// </summary>
        private int counttradiem = 8;
        private int thoigianhienthihinh = 9;
        /// <summary>
        /// Number of games after which a bonus phase is forced. It is redrawn from [numofbonus/2,
        /// numofbonus) after each bonus. For example, numofbonus 10 gives a value from 5 to 9.
        /// </summary>
        private int randombonus = 0;
        private int countplaytime = 0;
        private int countdown = 3;

        private bool demoplaying=false;
        /// <summary>
        /// countchaydemo is the second within the 60-second attract cycle, and countplaydemo counts
        /// ticks of one demo spin.
        /// </summary>
        private int countchaydemo = 0;
        private int countplaydemo = 0;

        private XmlDocument COMdoc = new XmlDocument();
        private XmlNode comNode;
        private XmlNode comName;
        /// <summary>
        /// sxu is the number of coin signals received on the serial thread that the UI has not yet
        /// credited. sstart is a pending stop request. These are the only fields that the serial
        /// handler writes.
        /// </summary>
        private int sxu = 0;
        private bool sstart = false;


        /// <summary>
        /// Current symbols of the four reels. Each is a value from 1 to 8, shown as images/N.png,
        /// and is zeroed after the payout phase starts.
        /// </summary>
        private int mynumber1, mynumber2, mynumber3, mynumber4;
        /// <summary>
        /// One shared generator is used for every reel draw.
        /// </summary>
        private Random myrandom = new Random();


        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes one line to the controller. A closed port already shows COM? from moPort, and a
        /// failed write shows it here, so an unsent payout is not hidden.
        /// </summary>
        private void sendata(string dt)
        {
            try
            {
                if (sp1.IsOpen == false)
                {
                    return;
                }
                sp1.WriteLine(dt);
            }
            catch
            {
                tblerr.Text = "COM?";
            }
        }
        /// <summary>
        /// Reads config.xml by position, not by element name. The first child of the root must
        /// contain, in this order, the play time, the coin count, an unused value, the base bonus,
        /// the three-match, two-match and no-match payouts, the bonus game count and the total
        /// plays. Reordering them shifts every value. A non-numeric text makes int.Parse throw.
        /// </summary>
        private void loadcauhinh()
        {

            mydoc.Load("config.xml");
            mynode = mydoc.DocumentElement.FirstChild;
            mythoigian = mynode.FirstChild;
            myxu = mythoigian.NextSibling;
            mydiem = myxu.NextSibling;
            mybonus = mydiem.NextSibling;
            myhinh3 = mybonus.NextSibling;
            myhinh2 = myhinh3.NextSibling;
            myhinh1 = myhinh2.NextSibling;
            diembonus = myhinh1.NextSibling;
            sumplay = diembonus.NextSibling;

            mysumplay = int.Parse(sumplay.InnerText);
            numofbonus = int.Parse(diembonus.InnerText);

            Random r = new Random();
            // Random.Next excludes the upper bound. A negative numofbonus makes the lower bound
            // larger than the upper bound, so the call throws.
            randombonus = r.Next(numofbonus / 2, numofbonus);

            thoigian = int.Parse(mythoigian.InnerText);
            coin = int.Parse(myxu.InnerText);
            bonus = int.Parse(mybonus.InnerText);
            bonustam = bonus;
            hinh3 = int.Parse(myhinh3.InnerText);
            hinh2 = int.Parse(myhinh2.InnerText);
            hinh1 = int.Parse(myhinh1.InnerText);
            lblcoin.Content = coin.ToString();
            // The remaining time and the displayed countdown both start at the full configured
            // time.
            thoigianchoi = thoigian;
            lblcountdown.Content = thoigianchoi.ToString();

        }
        private void hamMegabonusTimer()
        {
            megabonusTimer = new DispatcherTimer();
            megabonusTimer.Tick += new EventHandler(megabonus_tick);
            megabonusTimer.Interval = new TimeSpan(0, 0, 1);

        }

        /// <summary>
        /// Runs once per second during the bonus phase. After 60 ticks it hands over to the payout
        /// phase, so a bonus adds 60 seconds before the machine returns to idle.
        /// </summary>
        private void megabonus_tick(object sender, EventArgs e)
        {
            countmegabonus++;
            if (countmegabonus >= 60)
            {
                countmegabonus = 0;
                megabonusTimer.Stop();
                tradiemTimer.Start();
               
            }

        }
        private void hamtradiemTimer()
        {
            tradiemTimer = new DispatcherTimer();
            tradiemTimer.Tick += new EventHandler(tradiem_tick);
            tradiemTimer.Interval = new TimeSpan(0, 0, 1);

        }

        /// <summary>
        /// Runs once per second for 8 ticks after a game. On the third tick (8 to 7, 6, then 5) it
        /// clears the ticket that was already sent, zeros the reels and shows the payout animation.
        /// On the eighth tick it restores the idle screen and restarts the coin and attract timer.
        /// </summary>
        private void tradiem_tick(object sender, EventArgs e)
        {

           
            counttradiem--;
            if (counttradiem == 5)
            {
                ticket = 0;
                // Games are counted here rather than in endgame, so only games that reach this
                // phase count toward randombonus. This includes the phase that runs after a bonus,
                // which leaves countplaying at 1.
                countplaying++;
                mynumber1=mynumber2 = mynumber3 = mynumber4 = 0;
                hinhgame.Visibility = Visibility.Hidden;
                odiem.Visibility = Visibility.Visible;
                Storyboardtradiem.Begin();
                Storyboardsoundtradiem.Begin();
            }
            if (counttradiem <= 0)
            {
                lblscore.Content = ticket;
                timecanvas.Visibility = Visibility.Hidden;
                ticketcanvas.Visibility = Visibility.Hidden;
                tradiemTimer.Stop();
                // The counter is reset before the next game so that the tick-5 and tick-0 steps
                // trigger again.
                counttradiem = 8;
                Storyboardtradiem.Stop();
                odiem.Visibility = Visibility.Hidden;
                bonuscanvas.Visibility = Visibility.Visible;
                Storyboardcoin.Begin();
                // Coin checks resume only here. Coins inserted during play build up in coin and
                // start the next game on the first tick after this line.
                kiemtracoinTimer.Start();
                allowdemo = true;
                
                hienhinhlogo();
                Storyboardplaying.Stop();
                Storyboardsoundtradiem.Stop();
                Storyboardtradiem.Stop();
                Storyboardmegabonus.Stop();
                Storyboarddemo.Begin();
                lblbonus.Content = bonustam;
            }

        }

        private void chaybangquydoi()
        {
            bangquydoi.Visibility = Visibility.Visible;
        }
        private void huybangquydoi()
        {
            bangquydoi.Visibility = Visibility.Hidden;
        }
        private void chaydemo()
        {
            hinhgame.Visibility = Visibility.Visible;
        }
        private void huychaydemo()
        {
            hinhgame.Visibility = Visibility.Hidden;
        }
        private void chayhuongdantapthe()
        {
            tapthe.Visibility = Visibility.Visible;
            Storyboardtapthe.Begin();
        }
        private void huyhuongdantapthe()
        {
            Storyboardtapthe.Stop();
            tapthe.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Scores four symbols and stores the result in ticket as well as returning it. All four
        /// equal pays the current jackpot. Any three equal pays hinh3; the four three-of-a-kind
        /// patterns are each tested separately. All four different pays hinh1. Anything else, for
        /// example 2,2,5,7 or 3,3,6,6, pays hinh2.
        /// </summary>
        private int tinhdiem(int s1, int s2, int s3, int s4)
        {

            ticket = 0;

            if ((s1 == s2) && (s1 == s3) && (s1 == s4))
            {
                ticket = bonustam;
            }
            else if ((s2 == s3) && (s2 == s4))
            {
                ticket = hinh3;
            }
            else if ((s1 == s2) && (s1 == s3))
            {
                ticket = hinh3;
            }
            else if ((s1 == s2) && (s1 == s4))
            {
                ticket = hinh3;
            }
            else if ((s1 == s3) && (s1 == s4))
            {
                ticket = hinh3;
            }

            else if ((s2 != s1) && (s1 != s3) && (s1 != s4) && (s2 != s3) && (s2 != s4) && (s3 != s4))
            {
                ticket = hinh1;
            }
            else
            {
                ticket = hinh2;
            }
            return ticket;
        }

        /// <summary>
        /// Runs once per second while a game is active. When the time reaches zero, it ends the
        /// game exactly as a stop press would, but only if the game has not already been ended by a
        /// press.
        /// </summary>
        private void stopplaying(object sender, EventArgs e)
        {
            thoigianchoi--;
            lblcountdown.Content = thoigianchoi.ToString();
            thoigianhienthihinh--;

            if (thoigianchoi <= 0)
            {
                if (allowbtnstart == true)
                {
                    presstime1();
                    endgame();
                    
                }
            }
        }
        /// <summary>
        /// Finishes a paid game. It raises the jackpot before scoring, so with a base of 100 a
        /// match on the first game pays 101. It then sends the ticket count over serial and saves
        /// credits. A bonus phase follows if enough games have passed or all four symbols match;
        /// otherwise the payout phase starts.
        /// </summary>
        private void endgame()
        {
            bonustam ++;
            Storyboardbtn.Stop();
            Storyboardplaying.Stop();
            myhand.Visibility = Visibility.Hidden;
            countstopTimer.Stop();
            thoigianchoi = thoigian;
            lblcountdown.Content = thoigianchoi.ToString();
            ticket = tinhdiem(mynumber1, mynumber2, mynumber3, mynumber4);
            lblbonus.Content = bonustam;
            lblscore.Content = ticket;
            // The ticket count is written as a decimal number on one line, as sendata uses
            // WriteLine.
            sendata(ticket.ToString());
            capnhatthongtin_xu(coin);
            if (countplaying >= randombonus)
            {
                bonuscanvas.Visibility = Visibility.Visible;
                countplaying = 0;
                Storyboardmegabonus.Begin();
                megabonusTimer.Start();
                // The jackpot falls back to the configured base after it is awarded or forced.
                bonustam = bonus;
                Random r = new Random();
                randombonus = r.Next(numofbonus / 2, numofbonus);
            }
            else if ((mynumber1 == mynumber2) && (mynumber1 == mynumber3) && (mynumber1 == mynumber4))
            {
                bonuscanvas.Visibility = Visibility.Visible;
                countplaying = 0;
                Storyboardmegabonus.Begin();
                megabonusTimer.Start();
                bonustam = bonus;
                Random r = new Random();
                randombonus = r.Next(numofbonus / 2, numofbonus);
            }
            else
            {
                tradiemTimer.Start();
            }

        }
        private void tinhdiemkhach()
        {
            ticket = tinhdiem(mynumber1, mynumber2, mynumber3, mynumber4);
            lblscore.Content = ticket;
        }
        /// <summary>
        /// Plays the stop animation on every call, but ends the game only while play is active, so
        /// a press during the countdown or payout does nothing beyond the animation.
        /// </summary>
        private void kiemtranhannut()
        {
            Storyboardgun.Begin();
            if (allowbtnstart == true)
            {
                presstime1();
                endgame();
            }
        }

        /// <summary>
        /// Stops reels 2 to 4 at their current symbols. allowbtnstart is cleared first so that a
        /// stop press and the timeout cannot both end the same game.
        /// </summary>
        private void presstime1()
        {
            allowbtnstart = false;
            startgameTimer1.Stop();
            startgameTimer3.Stop();
            // When the count of played games equals numofbonus, reel 1's symbol is copied onto the
            // other three reels, so tinhdiem then pays the jackpot.
            if (countplaying == numofbonus)
            {
                mynumber2 = mynumber3 = mynumber4 = mynumber1;
                string mang2 = "images/" + mynumber1.ToString() + ".png";
                img2.Source = new BitmapImage(new Uri(@"/" + mang2, UriKind.Relative));
                img3.Source = new BitmapImage(new Uri(@"/" + mang2, UriKind.Relative));
                img4.Source = new BitmapImage(new Uri(@"/" + mang2, UriKind.Relative));
            }
            
        }

        private void stopplayingtimer()
        {
            countstopTimer = new DispatcherTimer();
            countstopTimer.Tick += new EventHandler(stopplaying);
            countstopTimer.Interval = new TimeSpan(0, 0, 1);
        }

        /// <summary>
        /// Runs once per second for three ticks, showing 3, 2 and 1. Each tick redraws reel 1
        /// through batdaugame, so reel 1 keeps the symbol from the last tick for the whole game.
        /// After the third tick, the play timer and spinners start and stop presses are allowed.
        /// </summary>
        private void demnguoc(object sender, EventArgs e)
        {
            Storyboardcoin.Stop();
            hienhinhlogo();
            timecanvas.Visibility = Visibility.Visible;
            ticketcanvas.Visibility = Visibility.Visible;
            lblready.Visibility = Visibility.Visible;
            lblready1.Visibility = Visibility.Visible;
            // Coin checks pause here, so a second credit cannot start another countdown during
            // play.
            kiemtracoinTimer.Stop();
            bonuscanvas.Visibility = Visibility.Hidden;
            lblready.Content = countdown.ToString();
            
            batdaugame();
            countdown--;

            if (countdown == 0)
            {
                countdown = 3;
                demnguocTimer.Stop();
                lblcoin.Content = coin.ToString();
                countstopTimer.Start();

                lblready.Visibility = Visibility.Hidden;
                lblready1.Visibility = Visibility.Hidden;
                myhand.Visibility = Visibility.Visible;
                Storyboardbtn.Begin();
                Storyboardplaying.Begin();
                batdaugamemoi();
                allowbtnstart = true;
            }
        }
        /// <summary>
        /// Starts a free demo spin. It uses the same spinners as a paid game but leaves
        /// allowbtnstart unset, so stop presses and timeouts ignore it, and playdemoTimer ends it.
        /// </summary>
        private void startplaydemo()
        {

            demoplaying = true;
            tblbemo.Visibility = Visibility.Visible;
            Storyboardlbldemo.Begin();
            hienhinhlogo();
            batdaugame();
            batdaugamemoi();
            ticketcanvas.Visibility = Visibility.Visible;
            myhand.Visibility = Visibility.Visible;
            Storyboardbtn.Begin();
            playdemoTimer.Start();

        }
        private void huystartplaydemo()
        {

            playdemoTimer.Stop();
            startgameTimer1.Stop();
            startgameTimer3.Stop();
            Storyboardlbldemo.Stop();
            tblbemo.Visibility = Visibility.Hidden;
            ticketcanvas.Visibility = Visibility.Hidden;
            myhand.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Starts both spin timers. They are created in winload, so this must not run before
        /// winload.
        /// </summary>
        private void batdaugamemoi()
        {
            startgameTimer1.Start();
            startgameTimer3.Start();
            hinhgame.Visibility = Visibility.Visible;
        }
        private void batdaudemnguoc()
        {
            demnguocTimer = new DispatcherTimer();
            demnguocTimer.Tick += new EventHandler(demnguoc);
            demnguocTimer.Interval = new TimeSpan(0, 0, 1);


        }

        /// <summary>
        /// Creates and starts the one-second timer that drives both the attract cycle and the start
        /// of paid games.
        /// </summary>
        private void kiemtracoin()
        {

            kiemtracoinTimer = new DispatcherTimer();
            kiemtracoinTimer.Tick += new EventHandler(ckeckcoin);
            kiemtracoinTimer.Interval = new TimeSpan(0, 0, 1);
            kiemtracoinTimer.Start();


        }
        /// <summary>
        /// The attract cycle repeats every 60 ticks. At second 1 it shows the tap guide, from 5 to
        /// 25 it runs a demo, from 25 to 40 it shows the payout table, from 40 to 55 it runs
        /// another demo, and at 55 it stops. A waiting credit cancels all of this, takes one coin
        /// and starts the countdown.
        /// </summary>
        private void ckeckcoin(object sender, EventArgs e)
        {
            countchaydemo++;
            if (countchaydemo >= 60)
            {
                countchaydemo = 0;
            }

            if (allowdemo == true)
            {
                if (countchaydemo == 1)
                {
                    chaydemo();
                    chayhuongdantapthe();
                }
                if (countchaydemo == 5)
                {
                    huyhuongdantapthe();
                    startplaydemo();
                }
                if (countchaydemo == 25)
                {
                    huystartplaydemo();
                    chaybangquydoi();
                }
                if (countchaydemo == 40)
                {
                    huybangquydoi();
                    startplaydemo();
                }
                if (countchaydemo == 55)
                {
                    huystartplaydemo();
                }
            }
            if (coin > 0)
            {
               tblbemo.Visibility = Visibility.Hidden;
                if (demoplaying == true)
                {
                    demoplaying = false;
                    huystartplaydemo();

                }
                allowdemo = false;
                coin--;
                huyhuongdantapthe();
                huychaydemo();
                huybangquydoi();
                Storyboarddemo.Stop();
                demnguocTimer.Start();
                countchaydemo = 0;
                
            }
            // The port is retried every second, so a controller that is connected late or
            // reconnected is picked up without a restart.
            moPort();
        }

        private void batdaugame()
        {
            // Next(1, 9) yields 1 to 8, so image 0 is never drawn as a symbol.
            mynumber1 = myrandom.Next(1, 9);
            string mang2 = "images/" + mynumber1.ToString() + ".png";
            img1.Source = new BitmapImage(new Uri(@"/" + mang2, UriKind.Relative));
        }
        private void batdaugame1()
        {
            startgameTimer1 = new DispatcherTimer();
            startgameTimer1.Tick += new EventHandler(loadhinhTimer1);
            startgameTimer1.Interval = new TimeSpan(0, 0, 0);
        }
        private void batdaugame3()
        {
            startgameTimer3 = new DispatcherTimer();
            startgameTimer3.Tick += new EventHandler(loadhinhTimer2);
            startgameTimer3.Interval = new TimeSpan(0, 0, 0);
        }
        private void playdemo_timer()
        {
            playdemoTimer = new DispatcherTimer();
            playdemoTimer.Tick += new EventHandler(playdemo_tick);
            playdemoTimer.Interval = new TimeSpan(0, 0, 0);
        }
        /// <summary>
        /// Ends a demo spin after 350 ticks of a zero-interval timer. It shows the score that the
        /// symbols would earn through tinhdiemkhach, which sends nothing and saves nothing, and
        /// then clears ticket.
        /// </summary>
        private void playdemo_tick(object sender, EventArgs e)
        {
            countplaydemo++;
            if (countplaydemo > 350)
            {
                Storyboardgun.Begin();
                countplaydemo = 0;
                demoplaying = false;
                playdemoTimer.Stop();
                startgameTimer1.Stop();
                startgameTimer3.Stop();
                tinhdiemkhach();
                myhand.Visibility = Visibility.Hidden;
                ticket = 0;
            }
        }

        /// <summary>
        /// Shows image 0 on all four reels. The random draws never produce that symbol.
        /// </summary>
        private void hienhinhlogo()
        {
            string k = "images/0.png";
            img1.Source = new BitmapImage(new Uri(@"/" + k, UriKind.Relative));
            img2.Source = new BitmapImage(new Uri(@"/" + k, UriKind.Relative));
            img3.Source = new BitmapImage(new Uri(@"/" + k, UriKind.Relative));
            img4.Source = new BitmapImage(new Uri(@"/" + k, UriKind.Relative));
        }
        private void loadhinhTimer1(object sender, EventArgs e)
        {
            // Both spin timers share one Random, so ticks in the same dispatcher pass do not reuse
            // a time-based seed and repeat the same symbols.
            mynumber2 = myrandom.Next(1, 9);
            string mang2 = "images/" + mynumber2.ToString() + ".png";
            img2.Source = new BitmapImage(new Uri(@"/" + mang2, UriKind.Relative));

            mynumber3 = myrandom.Next(1, 9);
            string mang3 = "images/" + mynumber3.ToString() + ".png";
            img3.Source = new BitmapImage(new Uri(@"/" + mang3, UriKind.Relative));

        }
        /// <summary>
        /// Spins reel 4 on its own timer, separate from reels 2 and 3.
        /// </summary>
        private void loadhinhTimer2(object sender, EventArgs e)
        {

            mynumber4 = myrandom.Next(1, 9);
            string mang3 = "images/" + mynumber4.ToString() + ".png";
            img4.Source = new BitmapImage(new Uri(@"/" + mang3, UriKind.Relative));


        }

        /// <summary>
        /// Reads the port name from the first child of the first child of the root in com.xml and
        /// sets the port to 9600 baud with one stop bit. The receive handler is attached before
        /// moPort opens the port.
        /// </summary>
        private void taoPort()
        {
            COMdoc.Load("com.xml");
            comNode = COMdoc.DocumentElement.FirstChild;
            comName = comNode.FirstChild;
            sp1 = new SerialPort();
            sp1.BaudRate = 9600;
            sp1.StopBits = StopBits.One;
            sp1.DataReceived += new SerialDataReceivedEventHandler(sp1_DataReceived);
            sp1.PortName = comName.InnerText;
        }
        private void moPort()
        {
            try
            {
                if (sp1.IsOpen == false)
                {
                    sp1.Open();
                }
            }
            catch
            {
                tblerr.Text = "COM?";
            }
        }
        /// <summary>
        /// DataReceived runs on a serial thread. It only counts coins and sets the stop flag through
        /// comunicatetoarduino, and the UI timer acts on them, so no UI element is touched from
        /// this thread.
        /// </summary>
        private void sp1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Each trimmed line of a read counts when it is exactly "x" (coin) or "s" (stop), so
            // several signals arriving in one read are all matched.
            getdata = sp1.ReadExisting();
            foreach (string t in getdata.Split('\n'))
            {
                comunicatetoarduino(t.Trim());
            }
        }
        /// <summary>
        /// Writes the given credit count and the total plays into the loaded document and saves the
        /// whole file. Every other node is saved as it was loaded.
        /// </summary>
        private void capnhatthongtin_xu(int xu)
        {
            myxu.InnerText = xu.ToString();
            sumplay.InnerText = mysumplay.ToString();
            mydoc.Save("config.xml");
        }

        private void khoitaogetdatafromarduinoTimer()
        {
            getdatafromarduinoTimer = new DispatcherTimer();
            getdatafromarduinoTimer.Tick += new EventHandler(checkdatafromarduino);
            getdatafromarduinoTimer.Interval = new TimeSpan(0, 0, 0);
            getdatafromarduinoTimer.Start();
        }
        /// <summary>
        /// Polls the serial coin count and stop flag on the UI thread, one coin a tick. A stop
        /// request arriving while play is not active is discarded, not queued.
        /// </summary>
        private void checkdatafromarduino(object sender, EventArgs e)
        {
            if (sxu > 0)
            {
                my_insert_coin();
                // The decrement comes after the coin is credited, and Interlocked keeps increments
                // made at the same time on the serial thread from being lost.
                Interlocked.Decrement(ref sxu);
            }
            if (sstart == true)
            {
                if (allowbtnstart == true)
                {
                    kiemtranhannut();
                }
                // The flag is cleared whether or not it was acted on.
                sstart = false;
            }

        }
        /// <summary>
        /// Called on the serial thread for each trimmed line. Any other text, including an empty
        /// line, is ignored.
        /// </summary>
        private void comunicatetoarduino(string t)
        {
            if (t == "x")
            {
                Interlocked.Increment(ref sxu);
            }
            if (t == "s")
            {
                sstart = true;

            }
        }
        /// <summary>
        /// Credits one coin for the serial path and the keyboard path alike. coin and mysumplay are
        /// saved to config.xml, while countplaytime only counts coins since the window opened.
        /// </summary>
        private void my_insert_coin()
        {
            Storyboardthemxu.Begin();
            coin++;
            mysumplay++;
            lblcoin.Content = coin.ToString();

            countplaytime++;
            tblplaytime.Text = countplaytime.ToString();
            capnhatthongtin_xu(coin);
        }
        /// <summary>
        /// Sets up the window: it opens the port, hides every game panel, loads config.xml, creates
        /// all timers and looks up the storyboards. Then it shows the idle screen with logo reels
        /// and the demo animation.
        /// </summary>
        private void winload(object sender, RoutedEventArgs e)
        {
            taoPort();
            moPort();
            timecanvas.Visibility = Visibility.Hidden;
            ticketcanvas.Visibility = Visibility.Hidden;
            bangquydoi.Visibility = Visibility.Hidden;
            lblready.Visibility = Visibility.Hidden;
            lblready1.Visibility = Visibility.Hidden;
            tapthe.Visibility = Visibility.Hidden;
            hinhgame.Visibility = Visibility.Hidden;
            myhand.Visibility = Visibility.Hidden;
            odiem.Visibility = Visibility.Hidden;
            tblbemo.Visibility = Visibility.Hidden;
            allowdemo = true;
            loadcauhinh();
            this.stopplayingtimer();
            this.playdemo_timer();
            this.hamMegabonusTimer();
            this.batdaudemnguoc();
            this.hamtradiemTimer();
            this.batdaugame1();
            this.batdaugame3();
            this.kiemtracoin();
            this.khoitaogetdatafromarduinoTimer();
            Storyboardlbldemo = this.FindResource("Storyboardtbldemo") as Storyboard;
            Storyboardmegabonus = this.FindResource("Storyboardmegabonus") as Storyboard;
            Storyboarddemo = this.FindResource("Storyboarddemo") as Storyboard;
            Storyboardplaying = this.FindResource("Storyboardplaying") as Storyboard;
            Storyboardgun = this.FindResource("Storyboardgun") as Storyboard;
            Storyboardthemxu = this.FindResource("Storyboardthemxu") as Storyboard;
            Storyboardtradiem = this.FindResource("Storyboardtradiem") as Storyboard;
            Storyboardsoundtradiem = this.FindResource("Storyboardsoundtradiem") as Storyboard;
            Storyboardbtn = this.FindResource("Storyboardbtn") as Storyboard;
            Storyboardcoin = this.FindResource("Storyboardcoin") as Storyboard;
            Storyboardtapthe = this.FindResource("Storyboardtapthe") as Storyboard;
            Storyboardcoin.Begin();
            chaydemo();
            lblbonus.Content = bonus;
            hienhinhlogo();
            Storyboarddemo.Begin();

        }
        private void nhanphim(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.X)
            {
                my_insert_coin();
            }
            if (e.Key == Key.Return)
            {
                if (allowbtnstart == true)
                {
                    kiemtranhannut();
                }
            }

        }
    }
}
