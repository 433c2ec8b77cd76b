// Stand-in for the TCOS 3.0 smart card (Telesec card operating system): the device itself cannot be had here.
// It connects to the vsmartcard-vpcd reader driver of pcscd (127.0.0.1:35963 = "Virtual PCD 00 00") and answers
// ISO 7816-4 / TCOS APDUs with real work: an in-memory file system (starting contents in card.txt), PIN objects with
// NullPIN state and retry counters, and RSA signing/deciphering with the key material found in the card's key files.
// Its contents (AID, FIDs, key, PINs) are listed in the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;

namespace tcoscard
{
  /// <summary>
  /// A file of the card: DF (with AID, PINs, children) or EF (transparent data or records)
  /// </summary>
  class CardFile
  {
    public ushort Fid;
    public byte[] Aid;
    public bool IsDF, Transparent;
    public byte[] Data = new byte[0];
    public List<byte[]> Records = new List<byte[]>();
    public List<CardFile> Children = new List<CardFile>();
    public List<Pin> Pins = new List<Pin>();
    public CardFile Parent;
    public byte[] Fcp; // FCP given by CREATE FILE, null for the starting files (always operational, 8A 05)
  }

  /// <summary>
  /// A PIN object: value (or NullPIN while still in NullPIN state), retry counter, the PUK that resets it
  /// </summary>
  class Pin
  {
    public byte Ref, Puk, Max, Left;
    public byte[] Value, NullPin;
    public bool Verified;
  }

  class Card
  {
    public static readonly byte[] ATR = Hex("3BBF96008131FE5D00640411030131C073F701D00090007D");
    CardFile mf = new CardFile { Fid = 0x3F00, IsDF = true };
    CardFile curDF, curEF;
    byte?[] mseKey = new byte?[2]; // key reference of MSE SET: [0] signing (B6), [1] deciphering (B8)
    CardFile[] mseDF = new CardFile[2];
    List<byte> chain = new List<byte>();
    byte[] pending = new byte[0];

    public static byte[] Hex(string s)
    {
      return Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(i * 2, 2), 16)).ToArray();
    }

    /// <summary>
    /// The file tree is read from card.txt at every start and kept only in memory, so created,
    /// written or deleted files and changed PINs are lost when the program ends, unlike a real
    /// card, which keeps them.
    /// </summary>
    public Card(string dataFile)
    {
      foreach (string line in File.ReadAllLines(dataFile).Where(l => l.Length > 0 && l[0] != '#'))
      {
        string[] f = line.Split(' ');
        string[] path = f[0].Split('/');
        CardFile parent = mf;
        for (int i = 0; i < path.Length - 1; i++)
          parent = Child(parent, Convert.ToUInt16(path[i], 16), null);
        CardFile file = new CardFile { Fid = Convert.ToUInt16(path[path.Length - 1], 16), Parent = parent, IsDF = f[1] == "DF", Transparent = f[1] == "T" };
        if (file.IsDF)
          file.Aid = Hex(f[2]);
        else if (file.Transparent)
          file.Data = Hex(f[2]);
        else
          file.Records = f.Skip(2).Select(Hex).ToList();
        parent.Children.Add(file);
      }
      mf.Pins.Add(new Pin { Ref = 0x01, Puk = 0x02, Max = 3, Left = 3, NullPin = Encoding.ASCII.GetBytes("000000000000") });
      mf.Pins.Add(new Pin { Ref = 0x02, Max = 10, Left = 10, Value = Encoding.ASCII.GetBytes("12345678") });
      Child(mf, 0x5000, null).Pins.Add(new Pin { Ref = 0x81, Puk = 0x02, Max = 3, Left = 3, Value = Encoding.ASCII.GetBytes("123456") });
      Reset();
    }

    /// <summary>
    /// Card reset / power on or off: the file system stays, the security state and the selection go
    /// </summary>
    public void Reset()
    {
      curDF = mf;
      curEF = null;
      mseKey = new byte?[2];
      chain.Clear();
      pending = new byte[0];
      ForAll(mf, f => f.Pins.ForEach(p => p.Verified = false));
    }

    static void ForAll(CardFile f, Action<CardFile> a)
    {
      a(f);
      f.Children.ForEach(c => ForAll(c, a));
    }

    /// <summary>
    /// child of a DF by FID (isDF null: any kind)
    /// </summary>
    static CardFile Child(CardFile df, int fid, bool? isDF)
    {
      return df == null ? null : df.Children.FirstOrDefault(c => c.Fid == fid && (isDF == null || c.IsDF == isDF));
    }

    static byte[] Sw(int sw, byte[] data = null)
    {
      return (data ?? new byte[0]).Concat(new[] { (byte)(sw >> 8), (byte)sw }).ToArray();
    }

    static byte[] Tlv(int tag, byte[] v)
    {
      return new[] { (byte)tag, (byte)v.Length }.Concat(v).ToArray();
    }

    static byte[] Fcp(CardFile f)
    {
      if (f.Fcp != null)
        return f.Fcp;
      List<byte> b = new List<byte>();
      if (f.IsDF)
        b.AddRange(Tlv(0x82, new byte[] { 0x38 }));
      else if (f.Transparent)
        b.AddRange(Tlv(0x80, new[] { (byte)(f.Data.Length >> 8), (byte)f.Data.Length }).Concat(Tlv(0x82, new byte[] { 0x01 })));
      else
      {
        int total = f.Records.Sum(r => r.Length);
        b.AddRange(Tlv(0x80, new[] { (byte)(total >> 8), (byte)total }).Concat(Tlv(0x82, new byte[] { 0x04, 0x01, 0x01, 0x02, (byte)f.Records.Count })));
      }
      b.AddRange(Tlv(0x83, new[] { (byte)(f.Fid >> 8), (byte)f.Fid }));
      if (f.Aid != null)
        b.AddRange(Tlv(0x84, f.Aid));
      b.AddRange(Tlv(0x8A, new byte[] { 0x05 }));
      return Tlv(0x62, b.ToArray());
    }

    /// <summary>
    /// value of a simple TLV tag at the top level of data (null if missing)
    /// </summary>
    static byte[] Find(byte[] data, int tag)
    {
      for (int i = 0; i + 1 < data.Length;)
      {
        int len = data[i + 1], hdr = 2;
        if (len == 0x81) { len = data[i + 2]; hdr = 3; }
        else if (len == 0x82) { len = data[i + 2] << 8 | data[i + 3]; hdr = 4; }
        if (data[i] == tag)
          return data.Skip(i + hdr).Take(len).ToArray();
        i += hdr + len;
      }
      return null;
    }

    /// <summary>
    /// Answers one command APDU (short length, chaining with CLA bit 0x10)
    /// </summary>
    public byte[] Process(byte[] a)
    {
      if (a.Length < 4)
        return Sw(0x6700);
      byte cla = a[0], ins = a[1], p1 = a[2], p2 = a[3];
      byte[] data = new byte[0];
      int le = 0;
      if (a.Length == 5)
        le = a[4] == 0 ? 256 : a[4];
      else if (a.Length > 5)
      {
        data = a.Skip(5).Take(a[4]).ToArray();
        if (a.Length > 5 + a[4])
          le = a[5 + a[4]] == 0 ? 256 : a[5 + a[4]];
      }
      if ((cla & 0x6F) != 0)
        return Sw(0x6E00);
      if ((cla & 0x10) != 0)
      {
        chain.AddRange(data);
        return Sw(0x9000);
      }
      if (chain.Count > 0)
      {
        data = chain.Concat(data).ToArray();
        chain.Clear();
      }
      if (ins == 0xC0)
      {
        byte[] part = pending.Take(le).ToArray();
        pending = pending.Skip(part.Length).ToArray();
        return Sw(pending.Length > 0 ? 0x6100 | Math.Min(pending.Length, 256) & 0xFF : 0x9000, part);
      }
      byte[] r;
      try
      {
        r = Execute(ins, p1, p2, data, le);
      }
      catch (Exception)
      {
        r = Sw(0x6F00);
      }
      if (r.Length - 2 > 256)
      {
        pending = r.Skip(256).Take(r.Length - 2 - 256).ToArray();
        return Sw(0x6100 | Math.Min(pending.Length, 256) & 0xFF, r.Take(256).ToArray());
      }
      return r;
    }

    byte[] Execute(byte ins, byte p1, byte p2, byte[] data, int le)
    {
      int fid = data.Length == 2 ? data[0] << 8 | data[1] : -1;
      switch (ins)
      {
        case 0xA4:
          return Select(p1, p2, data);
        // No access condition of the file is checked here or in the record, create, delete and
        // activate commands, unlike a real card, which refuses such commands with 6982 until the
        // required PIN or security state is met.
        case 0xB0:
        case 0xD6:
          {
            if (curEF == null || !curEF.Transparent)
              return Sw(0x6986);
            int off = p1 << 8 | p2;
            if (ins == 0xB0)
              return off > curEF.Data.Length ? Sw(0x6B00) : Sw(0x9000, curEF.Data.Skip(off).Take(le).ToArray());
            if (off + data.Length > curEF.Data.Length)
              return Sw(0x6A84);
            data.CopyTo(curEF.Data, off);
            return Sw(0x9000);
          }
        case 0xB2:
        case 0xDC:
        case 0x0C:
        case 0xE2:
        case 0xA2:
          {
            if (curEF == null || curEF.Transparent)
              return Sw(0x6986);
            List<byte[]> recs = curEF.Records;
            if (ins == 0xE2)
            {
              recs.Add(data);
              return Sw(0x9000);
            }
            if (ins == 0xA2)
            {
              List<byte> hits = new List<byte>();
              for (int i = Math.Max(p1, (byte)1); i <= recs.Count; i++)
                if (Enumerable.Range(0, Math.Max(0, recs[i - 1].Length - data.Length + 1)).Any(o => recs[i - 1].Skip(o).Take(data.Length).SequenceEqual(data)))
                  hits.Add((byte)i);
              return Sw(0x9000, hits.ToArray());
            }
            if (p1 < 1 || p1 > recs.Count)
              return Sw(0x6A83);
            if (ins == 0xB2)
              return Sw(0x9000, recs[p1 - 1]);
            recs[p1 - 1] = ins == 0xDC ? data : new byte[0];
            return Sw(0x9000);
          }
        case 0xE0:
          {
            byte[] fcp = Find(data, 0x62);
            byte[] f83 = fcp == null ? null : Find(fcp, 0x83);
            byte[] f82 = fcp == null ? null : Find(fcp, 0x82);
            if (f83 == null || f82 == null)
              return Sw(0x6A80);
            ushort nfid = (ushort)(f83[0] << 8 | f83[1]);
            if (Child(curDF, nfid, null) != null)
              return Sw(0x6A89);
            byte[] size = Find(fcp, 0x80) ?? Find(fcp, 0x81) ?? new byte[2];
            CardFile f = new CardFile { Fid = nfid, Parent = curDF, Fcp = data, IsDF = (f82[0] & 0x38) == 0x38, Transparent = (f82[0] & 0x38) != 0x38 && (f82[0] & 0x07) == 0x01, Aid = Find(fcp, 0x84) };
            if (f.Transparent)
              f.Data = new byte[size[0] << 8 | size[1]];
            curDF.Children.Add(f);
            Select(f);
            return Sw(0x9000);
          }
        case 0xE4:
          {
            CardFile f = fid >= 0 ? Child(curDF, fid, null) : curEF ?? curDF;
            if (f == null || f == mf)
              return Sw(0x6A82);
            f.Parent.Children.Remove(f);
            if (f == curEF || f == curDF)
              Select(f.Parent);
            return Sw(0x9000);
          }
        case 0x44:
          {
            byte[] fcp = (curEF ?? curDF).Fcp;
            for (int i = fcp != null && fcp[1] == 0x81 ? 3 : 2; fcp != null && i + 2 < fcp.Length; i += 2 + fcp[i + 1])
              if (fcp[i] == 0x8A)
                fcp[i + 2] = 0x05;
            return Sw(0x9000);
          }
        case 0xAA:
          {
            byte[] list = curDF.Children.Where(c => p1 == 0x01 ? c.IsDF : !c.IsDF).SelectMany(c => new[] { (byte)(c.Fid >> 8), (byte)c.Fid }).ToArray();
            return list.Length == 0 ? Sw(0x6A82) : Sw(0x9000, list);
          }
        case 0x20:
        case 0x24:
        case 0x2C:
          return PinCommand(ins, p1, FindPin(p2, curDF), data);
        case 0x22:
          {
            byte[] kr = Find(data, 0x84);
            if ((p2 != 0xB6 && p2 != 0xB8) || kr == null)
              return Sw(0x6A80);
            CardFile df;
            if (KeyD(kr[0], curDF, out df) == null)
              return Sw(0x6A88);
            int slot = p2 == 0xB6 ? 0 : 1;
            mseKey[slot] = kr[0];
            mseDF[slot] = df;
            return Sw(0x9000);
          }
        case 0x2A:
          return Pso(p1, p2, data);
      }
      return Sw(0x6D00);
    }

    void Select(CardFile f)
    {
      curDF = f.IsDF ? f : f.Parent;
      curEF = f.IsDF ? null : f;
    }

    byte[] Select(byte p1, byte p2, byte[] data)
    {
      int fid = data.Length == 2 ? data[0] << 8 | data[1] : -1;
      CardFile f = null;
      switch (p1)
      {
        case 0x00:
          f = fid == 0x3F00 || data.Length == 0 ? mf : Child(curDF, fid, null) ?? (curDF.Parent != null && curDF.Parent.Fid == fid ? curDF.Parent : Child(curDF.Parent, fid, null));
          break;
        case 0x02:
          f = Child(curDF, fid, false);
          break;
        case 0x04:
          ForAll(mf, c => { if (f == null && c.Aid != null && c.Aid.SequenceEqual(data)) f = c; });
          break;
        case 0x08:
          f = mf;
          for (int i = data.Length > 1 && data[0] == 0x3F && data[1] == 0x00 ? 2 : 0; f != null && i + 1 < data.Length; i += 2)
            f = Child(f, data[i] << 8 | data[i + 1], null);
          break;
      }
      if (f == null)
        return Sw(0x6A82);
      Select(f);
      return (p2 & 0x0C) == 0x0C ? Sw(0x9000) : Sw(0x9000, Fcp(f));
    }

    /// <summary>
    /// local PINs (bit 7 of the reference) live in the given DF (or above it), global ones in the MF
    /// </summary>
    Pin FindPin(byte reference, CardFile df)
    {
      for (CardFile d = (reference & 0x80) != 0 ? df : mf; d != null; d = d.Parent)
      {
        Pin p = d.Pins.FirstOrDefault(x => x.Ref == reference);
        if (p != null)
          return p;
      }
      return null;
    }

    static byte[] Wrong(Pin p)
    {
      p.Verified = false;
      p.Left--;
      return Sw(0x63C0 | p.Left);
    }

    byte[] PinCommand(byte ins, byte p1, Pin pin, byte[] data)
    {
      if (pin == null)
        return Sw(0x6A88);
      if (ins == 0x2C)
      {
        Pin puk = FindPin(pin.Puk, curDF);
        if (puk == null)
          return Sw(0x6985);
        if (puk.Left == 0)
          return Sw(0x6983);
        int n = puk.Value.Length;
        if (data.Length < n || (p1 == 0x01) != (data.Length == n) || (p1 == 0x00 && (data.Length - n < 4 || data.Length - n > 16)))
          return Sw(0x6700);
        if (!data.Take(n).SequenceEqual(puk.Value))
          return Wrong(puk);
        puk.Left = puk.Max;
        pin.Left = pin.Max;
        if (p1 == 0x00)
        {
          pin.Value = data.Skip(n).ToArray();
          pin.NullPin = null;
        }
        return Sw(0x9000);
      }
      if (pin.Left == 0)
        return Sw(0x6983);
      if (ins == 0x20)
      {
        if (pin.NullPin != null)
          return Sw(0x6984);
        if (data.Length == 0)
          return pin.Verified ? Sw(0x9000) : Sw(0x63C0 | pin.Left);
        if (!data.SequenceEqual(pin.Value))
          return Wrong(pin);
      }
      else
      {
        byte[] old = pin.NullPin ?? pin.Value;
        if (data.Length - old.Length < 4 || data.Length - old.Length > 16)
          return Sw(0x6700);
        if (!data.Take(old.Length).SequenceEqual(old))
          return Wrong(pin);
        pin.Value = data.Skip(old.Length).ToArray();
        pin.NullPin = null;
      }
      pin.Left = pin.Max;
      pin.Verified = true;
      return Sw(0x9000);
    }

    /// <summary>
    /// The key-D record (EF 0013 of the current DF, then of the MF) that starts with 83 01 (keyref without the local bit)
    /// </summary>
    byte[] KeyD(byte keyref, CardFile start, out CardFile df)
    {
      foreach (CardFile d in new[] { start, mf })
      {
        df = d;
        CardFile keyd = Child(d, 0x0013, false);
        byte[] rec = keyd == null ? null : keyd.Records.FirstOrDefault(r => r.Length > 4 && r[2] == 0x83 && r[3] == 0x01 && r[4] == (keyref & 0x7F));
        if (rec != null)
          return rec;
      }
      df = null;
      return null;
    }

    static BigInteger Num(byte[] b)
    {
      return new BigInteger(b.Reverse().Concat(new byte[] { 0 }).ToArray());
    }

    static byte[] Bytes(BigInteger v, int len)
    {
      byte[] b = v.ToByteArray().Reverse().SkipWhile(x => x == 0).ToArray();
      return new byte[len - b.Length].Concat(b).ToArray();
    }

    byte[] Pso(byte p1, byte p2, byte[] data)
    {
      bool sign = p1 == 0x9E && p2 == 0x9A;
      if (!sign && !(p1 == 0x80 && p2 == 0x86))
        return Sw(0x6A86);
      int slot = sign ? 0 : 1;
      if (mseKey[slot] == null)
        return Sw(0x6985);
      CardFile df;
      byte[] keyd = KeyD((byte)mseKey[slot], mseDF[slot], out df);
      if (keyd == null || keyd.Length < 48)
        return Sw(0x6A88);
      // the six parts PrimeQ, PrimeP, invQ, CrtExponentQ, CrtExponentP, pubExponent: entries 81 len 60 FIDhi FIDlo record
      BigInteger[] k = new BigInteger[6];
      // The private key parts are read from ordinary record files that READ RECORD also returns
      // without any check, unlike a real card, which never lets private key material be read out.
      for (int i = 0; i < 6; i++)
      {
        CardFile ef = Child(df, keyd[15 + 6 * i] << 8 | keyd[16 + 6 * i], false);
        int nr = keyd[17 + 6 * i];
        if (ef == null || ef.Transparent || nr < 1 || nr > ef.Records.Count || (k[i] = Num(ef.Records[nr - 1])) < 2)
          return Sw(0x6A88);
      }
      // the key's PIN: 83 01 ref in the A4 access rule of the key-D record (00 = the card PIN 01)
      int at = Enumerable.Range(5, keyd.Length - 7).FirstOrDefault(i => keyd[i - 5] == 0xA4 && keyd[i] == 0x83 && keyd[i + 1] == 0x01);
      byte pinRef = at > 0 && keyd[at + 2] != 0 ? keyd[at + 2] : (byte)0x01;
      Pin pin = FindPin(pinRef, df);
      if (pin == null || !pin.Verified)
        return Sw(0x6982);
      BigInteger q = k[0], p = k[1], qinv = k[2], dq = k[3], dp = k[4];
      byte[] n = (p * q).ToByteArray();
      int len = n.Length - (n[n.Length - 1] == 0 ? 1 : 0);
      Func<byte[], byte[]> rsa = input =>
      {
        BigInteger c = Num(input), m1 = BigInteger.ModPow(c, dp, p), m2 = BigInteger.ModPow(c, dq, q);
        BigInteger h = ((m1 - m2) * qinv % p + p) % p;
        return Bytes(m2 + h * q, len);
      };
      if (sign)
      {
        if (data.Length > len - 11)
          return Sw(0x6700);
        byte[] em = new byte[] { 0x00, 0x01 }.Concat(Enumerable.Repeat((byte)0xFF, len - 3 - data.Length)).Concat(new byte[] { 0x00 }).Concat(data).ToArray();
        return Sw(0x9000, rsa(em));
      }
      if (data.Length != len + 1)
        return Sw(0x6700);
      byte[] dec = rsa(data.Skip(1).ToArray());
      int sep = Array.IndexOf(dec, (byte)0x00, 2);
      if (dec[0] != 0x00 || dec[1] != 0x02 || sep < 10)
        return Sw(0x6A80);
      return Sw(0x9000, dec.Skip(sep + 1).ToArray());
    }
  }

  class Program
  {
    /// <summary>
    /// Connects to vpcd (port from the first argument, default 35963) and serves it; reconnects when vpcd goes away
    /// </summary>
    static void Main(string[] args)
    {
      int port = args.Length > 0 ? int.Parse(args[0]) : 35963;
      Card card = new Card(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "card.txt"));
      while (true)
      {
        try
        {
          using (TcpClient client = new TcpClient("127.0.0.1", port))
          {
            NetworkStream s = client.GetStream();
            while (true)
            {
              byte[] msg = Read(s, Read(s, 2).Aggregate(0, (n, b) => n << 8 | b));
              byte[] answer = null;
              if (msg.Length == 1)
              {
                if (msg[0] == 4)
                  answer = Card.ATR;
                else
                  card.Reset();
              }
              else
                answer = card.Process(msg);
              if (answer != null)
                s.Write(new[] { (byte)(answer.Length >> 8), (byte)answer.Length }.Concat(answer).ToArray(), 0, answer.Length + 2);
            }
          }
        }
        catch (Exception)
        {
          Thread.Sleep(300);
        }
      }
    }

    static byte[] Read(Stream s, int n)
    {
      byte[] b = new byte[n];
      for (int got = 0, r; got < n; got += r)
        if ((r = s.Read(b, got, n - got)) <= 0)
          throw new EndOfStreamException();
      return b;
    }
  }
}
