/*
 * Manages the serial link to the collector and the low-level command exchange. The constructor
 * builds a SerialPort named "COM" plus portNo with a 5 s read timeout and carriage return as line
 * ending, then runs SetBautRate, which probes the device's current speed and switches it to the
 * requested one. Afterwards commands go out through WriteData, which opens the port on demand and
 * appends the delimiter, and each reply comes back as one line through ReadBoolAnswer or
 * ReadLineAnswer; the command methods in the other partial files usually close the port after each
 * exchange.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace TalvaVel
{
    public partial class CL8000L
    {   
        #region Properties

        /// <summary>
        /// Ends every command sent by WriteData and is set as the port's NewLine, so ReadLine
        /// returns the reply up to, and without, this carriage return.
        /// </summary>
        const char Delimiter = '\r';

        public SerialPort Port
        {
            get { return this.port; }
            set { this.port = value; }
        }

        private SerialPort port;

        public CommunicationType CommunicationType
        {
            get { return this.commType; }
            set { this.commType = value; }
        }

        private CommunicationType commType;

        public BautRate BaudRate
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        private BautRate speed;
        /// <summary>
        /// Milliseconds; a ReadLine that sees no carriage return within 5 s throws
        /// TimeoutException.
        /// </summary>
        int readTimeout = 5000;

        #endregion

        #region Api

        /// <summary>
        /// Konštruktor triedy zberač.
        /// </summary>
        /// <param name="portNo">Port na ktorém je zberač pripojený.</param>
        /// <param name="baudRate">Komunikačná rýchlosť.</param>
        public CL8000L(int portNo, int baudRate)
        {
            // Validates the rate before the port exists: only 9600, 19200, 38400, 57600 or 115200
            // pass, anything else such as 4800 throws.
            this.speed = GetBautRate(baudRate);

            commType = CommunicationType.SerialIR;
            // For example portNo 3 gives "COM3"; the port is only configured here, not opened.
            this.port = new SerialPort("COM" + portNo.ToString(), baudRate);

            this.port.ReadTimeout = readTimeout;
            this.port.NewLine = Delimiter.ToString();
            
            this.port.RtsEnable = true;
            this.port.DtrEnable = true;

            // Negotiation runs inside the constructor, so creating an instance opens and closes
            // the port and throws if the device answers at no rate.
            this.SetBautRate();
        }

        /// <summary>
        /// Konvertuje enum na int
        /// </summary>
        /// <param name="b"> Baut rate v hodnote enum</param>
        private int GetBautRate(BautRate b)
        {
            // Maps the enum to bits per second for SerialPort.BaudRate; the enum's own numbers
            // start at 0x32 and are the codes sent to the device, not rates.
            switch (b)
            {
                case BautRate.R9600:
	                return 9600;
                case BautRate.R19200:
                    return  19200;
                case BautRate.R38400:
                    return  38400;
                case BautRate.R57600:
                    return  57600;
                case BautRate.R115200:
                    return  115200;
                default:
                    throw new Exception("Neznáma komunikačná rýchlosť.");
            }
        }

        /// <summary>
        /// Konvertuje int na enum
        /// </summary>
        /// <param name="b"> Baut rate v hodnote int</param>
        private CL8000L.BautRate GetBautRate(int b)
        {
            // Inverse of the method above, used by the constructor; an unlisted rate throws.
            switch (b)
            {
                case 9600:
                    return BautRate.R9600;
                case 19200:
                    return BautRate.R19200;
                case 38400:
                    return BautRate.R38400;
                case 57600:
                    return BautRate.R57600;
                case 115200:
                    return BautRate.R115200;
                default:
                    throw new Exception("Neznáma komunikačná rýchlosť.");
            }
        }

        /// <summary>
        /// Zlaďuje baut rate s mobilnym zariadením.
        /// </summary>
        private void SetBautRate()
        {   
            // Both this and the inner finally close the port, so it ends closed whether
            // negotiation returns early, completes or throws.
            try
            {
                // Only SerialIR negotiates; the constructor always sets SerialIR, so when called
                // from there this branch always runs.
                if (commType == CommunicationType.SerialIR)
                {
                    try
                    {
                        port.RtsEnable = true;
                        port.DtrEnable = true;

                        // The target speed is tried first so a device already at that rate needs
                        // no switch; it also appears again in its usual place, so up to six probes
                        // are made.
                        CL8000L.BautRate[] rates = new BautRate[6];

                        rates[0] = this.BaudRate;
                        rates[1] = BautRate.R9600;
                        rates[2] = BautRate.R19200;
                        rates[3] = BautRate.R38400;
                        rates[4] = BautRate.R57600;
                        rates[5] = BautRate.R115200;

                        port.Open();
                        bool find = false;

                        foreach (CL8000L.BautRate rate in rates)
                        {
                            // RTS is dropped while the 0x0F probe is sent and raised again after a
                            // 100 ms wait; a returned 0x0F is taken to mean the device listens at
                            // this rate.
                            port.RtsEnable = false;

                            port.BaudRate = GetBautRate(rate);
                            // Clears stale input so an earlier byte is not taken for the reply.
                            port.DiscardInBuffer();
                            port.Write(new byte[] { 0x0F }, 0, 1);
                            Thread.Sleep(100);
                            port.RtsEnable = true;													
                            
                            // Only the first byte counts; if nothing arrived in the 100 ms or the
                            // byte differs, the next rate is tried.
                            if (port.BytesToRead > 0)
                            {
                                int read = port.ReadByte();
                                if (read == 0x0F)
                                {
                                    find = true;
                                    // Found at the target rate: return at once and both finally
                                    // blocks close the port. Found at another rate: leave the loop
                                    // with the port still at that rate to send the switch command.
                                    if (rate == this.speed)
                                        return;
                                    break;
                                }
                            }
                        }

                        // Reached when no rate in the list got the 0x0F reply.
                        if (!find) throw new Exception("So zariadením sa nepodarilo dohodnúť na komunikačnej rýchlosti.");
                        
                        port.RtsEnable = false;

                        // Sent at the rate just found: 0x07, then the target's enum value as one
                        // byte, then 0x51; for example R115200 goes out as 0x36, since the enum
                        // counts up from 0x32.
                        port.Write(new byte[] { 0x07 }, 0, 1);
                        port.Write(new byte[] { (byte)this.speed }, 0, 1);
                        port.Write(new byte[] { 0x51 }, 0, 1);
                        
                        port.RtsEnable = true;

                        // The port follows the device to the target rate; the port is closed right
                        // after, and the BaudRate set here applies when WriteData reopens it.
                        port.BaudRate = GetBautRate(this.speed);
                    }
                    finally
                    {
                        port.Close();
                    }
                }
            }
            finally
            {
                port.Close();
            }
        }    

        /// <summary>
        /// Write message from pc in CL8000 comprehensible string.
        /// </summary>
        /// <param name="data">String for write.</param>
        private void WriteData(string data)
        {
            // Opens on demand, so a command works on a closed port; most command methods close it
            // again in their finally blocks.
            if(!this.port.IsOpen)
                this.port.Open();

            // SerialPort.Write(string) encodes with the port's Encoding, ASCII unless changed, so
            // characters outside ASCII do not reach the device as written; ConvertData maps
            // accented letters to plain ASCII ones.
            this.port.Write(data + Delimiter.ToString());
        }

        /// <summary>
        /// Konvertuje text v slovenskom jazyku na text ktorý akceptuje zberač.
        /// </summary>
        public static string ConvertData(string data)
        {
            // Replaces each listed Slovak or Czech accented letter with its base letter and copies
            // every other character unchanged, e.g. "Čierny ľad" becomes "Cierny lad"; letters not
            // in the list, such as 'ö', pass through. Empty input returns empty, null input throws
            // in the foreach.
            string temp = "";

            foreach (char c in data)
            {
                switch (c)
	            {
                    case 'Á':
                        temp += 'A';
                        break;
                    case 'á':
                        temp += 'a';
                        break;
                    case 'ä':
                        temp += 'a';
                        break;
                    case 'É':
                        temp += 'E';
                        break;
                    case 'é':
                        temp += 'e';
                        break;
                    case 'Í':
                        temp += 'I';
                        break;
                    case 'í':
                        temp += 'i';
                        break;
                    case 'Ó':
                        temp += 'O';
                        break;
                    case 'ô':
                        temp += 'o';
                        break;
                    case 'ó':
                        temp += 'o';
                        break;
                    case 'Ľ':
                        temp += 'L';
                        break;
                    case 'ľ':
                        temp += 'l';
                        break;
                    case 'Ĺ':
                        temp += 'L';
                        break;
                    case 'ĺ':
                        temp += 'l';
                        break;
                    case 'Ú':
                        temp += 'U';
                        break;
                    case 'ú':
                        temp += 'u';
                        break;
                    case 'Ý':
                        temp += 'Y';
                        break;
                    case 'ý':
                        temp += 'y';
                        break;
                    case 'Č':
                        temp += 'C';
                        break;
                    case 'č':
                        temp += 'c';
                        break;
                    case 'Ď':
                        temp += 'D';
                        break;
                    case 'ď':
                        temp += 'd';
                        break;
                    case 'Ě':
                        temp += 'E';
                        break;
                    case 'š':
                        temp += 's';
                        break;
                    case 'Š':
                        temp += 'S';
                        break;
                    case 'ť':
                        temp += 't';
                        break;
                    case 'Ť':
                        temp += 'T';
                        break;
                    case 'ž':
                        temp += 'z';
                        break;
                    case 'Ž':
                        temp += 'Z';
                        break;
                    case 'Ř':
                        temp += 'R';
                        break;
                    case 'ň':
                        temp += 'n';
                        break;
                    case 'ř':
                        temp += 'r';
                        break;
                    case 'ě':
                        temp += 'e';
                        break;
                    case 'ŕ':
                        temp += 'r';
                        break;
                    case 'ů':
                        temp += 'u';
                        break;
                    case 'Ň':
                        temp += 'N';
                        break;
                    case 'Ŕ':
                        temp += 'R';
                        break;
                    case 'Ů':
                        temp += 'U';
                        break;
                    case 'Ô':
                        temp += 'O';
                        break;
                    case 'Ä':
                        temp += 'A';
                        break;
                    default:
                        temp += c;
                        break;
	            }
            }

            return temp;
        }
       
        /// <summary>
        /// Reads answer from CL8000. The answer contains only true or false.
        /// </summary>
        /// <returns>The answer converted on bool.</returns>
        private bool ReadBoolAnswer()
        {
            // Only an exact "1" line is true; "0", "NOHALLO" or any other text is false, and a
            // missing reply throws on timeout.
            string ret = port.ReadLine();
            if (ret == "1")
                return true;

            return false;
        }  

        /// <summary>
        /// Reads answer from CL8000.
        /// </summary>
        /// <returns>CL8000's answer.</returns>
        private string ReadLineAnswer(bool controlLogin)
        {
            string ret = port.ReadLine();

            // With controlLogin true the "NOHALLO" reply becomes AccessViolationException; without
            // it that text is returned like any answer.
            if (controlLogin)
            {
                if (ret == "NOHALLO")
                {
                    throw new AccessViolationException("Na zariadenie nie ste prihlásený.");
                }
            }
            return ret;
        }

        /// <summary>
        /// Otvorenie portu pre komunikaciu
        /// </summary>
        public void PortOpen()
        {
            this.port.Open();
        }

        /// <summary>
        /// Zatvorenie komunikačného portu
        /// </summary>
        public void PortClose()
        {
            this.port.Close();
        }

        public event ReceiveRecordFromDevice ReceiveRecord = null;
        #endregion
    }
}
