/*
 * Keeps a game-state record as raw memory at fixed byte offsets and tracks objects from one state
 * to the next. The Init routines reset single objects and whole states, and CopyGameStatus
 * duplicates a state field by field. UpdateHistory and UpdateLongHistory compare an object's
 * previous and current records, assign ids to newly seen objects, and push positions into 4- or
 * 8-slot rings to estimate velocity. Distances and position differences are wrapped into a
 * periodic field 1024 units wide and 768 high. LetterDistance measures signed steps between
 * characters on a 27-symbol cycle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

static partial class Module1
{
    // Common object layout
    private const int ObjId = 4;
    /// <summary>
    /// Counts consecutive updates in which an object was present both before and now; it restarts
    /// at 0 for a new or absent object.
    /// </summary>
    private const int ObjSeenCount = 8;
    /// <summary>
    /// Sum of time steps covered by the position ring, from its oldest entry up to now; it is the
    /// divisor for the velocity fields.
    /// </summary>
    private const int ObjHistorySpan = 12;
    private const int ObjX = 16;
    private const int ObjY = 20;
    /// <summary>
    /// Velocity fields are floats, unlike the int position fields just above them.
    /// </summary>
    private const int ObjVx = 24;
    private const int ObjVy = 28;

    // Tracked objects: presence flag followed by a position ring
    private const int TrackPresent = 32;
    /// <summary>
    /// The ring starts right after the presence flag; the 4-slot layout below spans 52 bytes (36 to
    /// 87) and the 8-slot layout spans 100 bytes (36 to 135).
    /// </summary>
    private const int TrackRing = 36;

    // Four-slot position ring
    private const int RingX = 0;
    /// <summary>
    /// X, Y and time are three parallel arrays of four ints each, indexed by the same slot number.
    /// </summary>
    private const int RingY = 16;
    private const int RingTime = 32;
    /// <summary>
    /// Index of the newest entry; each push moves it down by one, wrapping from 0 to 3.
    /// </summary>
    private const int RingFront = 48;
    /// <summary>
    /// Number of slots not yet filled; it starts at 4 for an empty ring and stops at 0.
    /// </summary>
    private const int RingFree = 50;

    // Eight-slot position ring
    private const int LongRingX = 0;
    /// <summary>
    /// Same scheme as the four-slot ring, with three arrays of eight ints, so front and free sit at
    /// 96 and 98.
    /// </summary>
    private const int LongRingY = 32;
    private const int LongRingTime = 64;
    private const int LongRingFront = 96;
    private const int LongRingFree = 98;

    private const int AsteroidType = 32;
    private const int AsteroidScale = 36;
    /// <summary>
    /// Placed at 88, the first byte after a tracked object's 52-byte four-slot ring.
    /// </summary>
    private const int SaucerSize = 88;
    /// <summary>
    /// Placed at 136, the first byte after the 100-byte eight-slot ring.
    /// </summary>
    private const int ShipDx = 136;
    private const int ShipDy = 140;

    // Game status layout
    private const int StatusNextId = 16;
    /// <summary>
    /// Added to the history span on each tracked update and stored as the time of each new ring
    /// entry.
    /// </summary>
    private const int StatusTimeStep = 20;
    /// <summary>
    /// The ship block runs 144 bytes to offset 180, where the saucer starts; the saucer block ends
    /// at 272, where the asteroid count begins.
    /// </summary>
    private const int StatusShip = 36;
    private const int StatusSaucer = 180;
    private const int StatusAsteroidCount = 272;
    private const int StatusAsteroidData = 280;
    private const int AsteroidStride = 40;
    private const int StatusShotCount = 1316;
    private const int StatusShotData = 1324;
    private const int ShotStride = 32;

    /// <summary>
    /// Native imports from kernel32, msvcrt and ws2_32, called with each library's own convention;
    /// SuppressUnmanagedCodeSecurity skips the runtime's security stack walk on every call.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void Sleep(uint milliseconds);

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern void exit(int status);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int ioctlsocket(uint s, int cmd, uint* argp);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int WSAStartup(ushort versionRequested, WSAData* data);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe uint inet_addr(sbyte* address);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int WSAGetLastError();

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int bind(uint s, sockaddr* name, int nameLength);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern uint socket(int addressFamily, int type, int protocol);

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe _iobuf* __iob_func();

    /// <summary>
    /// The leading @ lets the C# keyword new serve as the import name.
    /// </summary>
    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe void* @new(uint size);

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe void delete(void* pointer);

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern int toupper(int c);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int select(int nfds, fd_set* readFds, fd_set* writeFds, fd_set* exceptFds, timeval* timeout);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern ushort htons(ushort hostShort);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int sendto(uint s, sbyte* buffer, int length, int flags, sockaddr* to, int toLength);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int recv(uint s, sbyte* buffer, int length, int flags);

    [DllImport("ws2_32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int __WSAFDIsSet(uint s, fd_set* set);

    [DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    public static extern unsafe int strncmp(sbyte* string1, sbyte* string2, uint count);

    internal static unsafe void InitAsteroid(Asteroid* asteroid, int x, int y, int type, int sf)
    {
        // Resets the seen count, history span and velocity and sets position, type and scale; the
        // id and any other bytes keep their old values.
        byte* target = (byte*)asteroid;
        *(int*)(target + ObjSeenCount) = 0;
        *(int*)(target + ObjHistorySpan) = 0;
        *(int*)(target + ObjX) = x;
        *(int*)(target + ObjY) = y;
        *(int*)(target + AsteroidType) = type;
        *(int*)(target + AsteroidScale) = sf;
        *(float*)(target + ObjVx) = 0f;
        *(float*)(target + ObjVy) = 0f;
    }

    internal static unsafe void InitSaucer(Saucer* saucer, int x, int y, int size)
    {
        // Same reset as InitAsteroid, with the saucer size written at offset 88.
        byte* target = (byte*)saucer;
        *(int*)(target + ObjSeenCount) = 0;
        *(int*)(target + ObjHistorySpan) = 0;
        *(int*)(target + ObjX) = x;
        *(int*)(target + ObjY) = y;
        *(int*)(target + SaucerSize) = size;
        *(float*)(target + ObjVx) = 0f;
        *(float*)(target + ObjVy) = 0f;
    }

    internal static unsafe void InitShip(Ship* ship, int x, int y, int dx, int dy)
    {
        byte* target = (byte*)ship;
        *(int*)(target + ObjSeenCount) = 0;
        *(int*)(target + ObjHistorySpan) = 0;
        *(int*)(target + ObjX) = x;
        *(int*)(target + ObjY) = y;
        *(int*)(target + ShipDx) = dx;
        *(int*)(target + ShipDy) = dy;
        *(float*)(target + ObjVx) = 0f;
        *(float*)(target + ObjVy) = 0f;
    }

    internal static unsafe void InitShot(Shot* shot, int x, int y)
    {
        byte* target = (byte*)shot;
        *(int*)(target + ObjSeenCount) = 0;
        *(int*)(target + ObjHistorySpan) = 0;
        *(int*)(target + ObjX) = x;
        *(int*)(target + ObjY) = y;
        *(float*)(target + ObjVx) = 0f;
        *(float*)(target + ObjVy) = 0f;
    }

    internal static unsafe void InitGameStatus(GameStatus* status)
    {
        // Zeroes the id counter, time step, small header fields, the ship and saucer presence
        // flags and both object counts, then sets the int at offset 0 to 1; asteroid and shot
        // entries are not touched, because the counts bound what is read.
        byte* target = (byte*)status;
        *(int*)(target + StatusTimeStep) = 0;
        *(int*)(target + StatusNextId) = 0;
        *(sbyte*)(target + 24) = 0;
        *(sbyte*)(target + 25) = 0;
        *(sbyte*)(target + 26) = 0;
        *(sbyte*)(target + 27) = 0;
        *(int*)(target + 32) = 0;
        *(int*)(target + 28) = 0;
        *(sbyte*)(target + StatusShip + TrackPresent) = 0;
        *(sbyte*)(target + StatusSaucer + TrackPresent) = 0;
        *(int*)(target + StatusAsteroidCount) = 0;
        *(int*)(target + StatusShotCount) = 0;
        *(int*)(target + 1576) = 0;
        *(int*)target = 1;
        *(int*)(target + 4) = 0;
        *(int*)(target + 8) = 0;
    }

    /// <summary>
    /// Copies the game state in game into status one field at a time; the time step at offset 20 is
    /// not among the copied fields, so the destination keeps its own.
    /// </summary>
    internal static unsafe void CopyGameStatus(GameStatus* status, GameStatus* game)
    {
        byte* dst = (byte*)status;
        byte* src = (byte*)game;

        *(int*)(dst + StatusNextId) = *(int*)(src + StatusNextId);
        *(dst + 24) = *(src + 24);
        *(sbyte*)(dst + 25) = *(sbyte*)(src + 25);
        *(sbyte*)(dst + 26) = *(sbyte*)(src + 26);
        *(sbyte*)(dst + 27) = *(sbyte*)(src + 27);
        *(int*)(dst + 28) = *(int*)(src + 28);
        *(int*)(dst + 32) = *(int*)(src + 32);

        Ship* srcShip = (Ship*)(src + StatusShip);
        Ship* dstShip = (Ship*)(dst + StatusShip);
        // The ship's tracking data goes through CopyLongHistory, and its two extra ints at 136 and
        // 140 are copied after it.
        CopyLongHistory((LongHistory*)dstShip, (LongHistory*)srcShip);
        *(int*)((byte*)dstShip + ShipDx) = *(int*)((byte*)srcShip + ShipDx);
        *(int*)((byte*)dstShip + ShipDy) = *(int*)((byte*)srcShip + ShipDy);

        Saucer* srcSaucer = (Saucer*)(src + StatusSaucer);
        Saucer* dstSaucer = (Saucer*)(dst + StatusSaucer);
        // The saucer goes through CopyHistory, followed by its size field.
        CopyHistory((History*)dstSaucer, (History*)srcSaucer);
        *(int*)((byte*)dstSaucer + SaucerSize) = *(int*)((byte*)srcSaucer + SaucerSize);

        *(int*)(dst + StatusAsteroidCount) = *(int*)(src + StatusAsteroidCount);
        *(int*)dst = *(int*)src;
        *(int*)(dst + 4) = *(int*)(src + 4);
        *(int*)(dst + 8) = *(int*)(src + 8);
        *(int*)(dst + 12) = *(int*)(src + 12);

        int asteroidIndex = 0;
        // The count was already copied into dst, so the guard and loop bound read it there; with a
        // count of 0 or less the do-while never runs.
        if (0 < *(int*)(dst + StatusAsteroidCount))
        {
            byte* from = src + StatusAsteroidData;
            byte* to = dst + StatusAsteroidData;
            // Each asteroid entry is copied field by field at offsets 0 through 32, and both
            // pointers move on by the 40-byte stride.
            do
            {
                *(int*)to = *(int*)from;
                *(int*)(to + 4) = *(int*)(from + 4);
                *(int*)(to + 8) = *(int*)(from + 8);
                *(int*)(to + 12) = *(int*)(from + 12);
                *(int*)(to + 16) = *(int*)(from + 16);
                *(float*)(to + 20) = *(float*)(from + 20);
                *(float*)(to + 24) = *(float*)(from + 24);
                *(int*)(to + 28) = *(int*)(from + 28);
                *(int*)(to + 32) = *(int*)(from + 32);
                asteroidIndex++;
                from += AsteroidStride;
                to += AsteroidStride;
            }
            while (asteroidIndex < *(int*)(dst + StatusAsteroidCount));
        }

        // The shot count is read once from the source and also written to the destination before
        // the loop, which then bounds itself by the destination copy.
        int shotCount = *(int*)(src + StatusShotCount);
        *(int*)(dst + StatusShotCount) = shotCount;
        int shotIndex = 0;
        if (0 < shotCount)
        {
            byte* from = src + StatusShotData;
            byte* to = dst + StatusShotData;
            // Shot entries copy offsets 0 through 24 of each 32-byte entry.
            do
            {
                *(int*)to = *(int*)from;
                *(int*)(to + 4) = *(int*)(from + 4);
                *(int*)(to + 8) = *(int*)(from + 8);
                *(int*)(to + 12) = *(int*)(from + 12);
                *(int*)(to + 16) = *(int*)(from + 16);
                *(float*)(to + 20) = *(float*)(from + 20);
                *(float*)(to + 24) = *(float*)(from + 24);
                shotIndex++;
                from += ShotStride;
                to += ShotStride;
            }
            while (shotIndex < *(int*)(dst + StatusShotCount));
        }

        *(int*)(dst + 1576) = *(int*)(src + 1576);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AsteroidMatches(Asteroid* asteroid, GameObject* other)
    {
        byte* self = (byte*)asteroid;
        byte* candidate = (byte*)other;
        // Two asteroids pair up only when both type and scale are equal; the candidate is read
        // with the asteroid field offsets.
        if (*(int*)(self + AsteroidType) == *(int*)(candidate + AsteroidType) && *(int*)(self + AsteroidScale) == *(int*)(candidate + AsteroidScale))
        {
            return true;
        }
        return false;
    }

    internal static unsafe int AsteroidRadius(Asteroid* asteroid)
    {
        // Scale 0 gives 33, 15 gives 16, 14 gives 8, and any other scale gives radius 0.
        int scale = *(int*)((byte*)asteroid + AsteroidScale);
        if (scale == 0)
        {
            return 33;
        }
        if (scale == 14)
        {
            return 8;
        }
        if (scale != 15)
        {
            return 0;
        }
        return 16;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SaucerMatches(Saucer* saucer, GameObject* other)
    {
        // Any saucer counts as matching any candidate, since no field is compared.
        return true;
    }

    internal static unsafe int SaucerRadius(Saucer* saucer)
    {
        int size = *(int*)((byte*)saucer + SaucerSize);
        if (size == 14)
        {
            // The float cast comes before truncation: sqrt(60) is about 7.75, so size 14 gives 7,
            // and sqrt(240) is about 15.49, so size 15 gives 15; other sizes give 0.
            return (int)(float)Math.Sqrt(60.0);
        }
        if (size != 15)
        {
            return 0;
        }
        return (int)(float)Math.Sqrt(240.0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ShipMatches(Ship* ship, GameObject* other)
    {
        // Ships, like saucers and shots, match any candidate unconditionally.
        return true;
    }

    internal static unsafe int ShipRadius(Ship* ship)
    {
        return 16;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ShotMatches(Shot* shot, GameObject* other)
    {
        return true;
    }

    internal static unsafe int ShotRadius(Shot* shot)
    {
        return 1;
    }

    /// <summary>
    /// Brings each difference into the periodic range, dx into [-512, 512) and dy into [-384, 384),
    /// with integer arithmetic and no loops, then returns the squared distance; at most 512²+384² =
    /// 409600, so it cannot overflow.
    /// </summary>
    internal static int WrappedDistanceSquared(int x0, int y0, int x1, int y1)
    {
        int dx = x0 - x1;
        int dy = y0 - y1;
        if (dx < -512)
        {
            // For dx = -2100: (-513 + 2100) >> 10 = 1, so dx = 1024 - 2100 + 1024 = -52; for dx =
            // -600 the shift gives 0 and dx becomes 424.
            dx = (-513 - dx >> 10) * 1024 + dx + 1024;
        }
        if (dx >= 512)
        {
            // For dx = 600: (600 + 512) >> 10 = 1, so dx = -1024 + 600 = -424; dx = 512 maps to
            // -512, which keeps the range half-open.
            dx = (dx + 512 >> 10) * -1024 + dx;
        }
        if (dy < -384)
        {
            // The operand is positive in this branch, so unsigned division matches floor division;
            // for dy = -400, 15 / 768 = 0 and dy becomes 368.
            dy = (int)((uint)(-385 - dy) / 768u) * 768 + dy + 768;
        }
        if (dy >= 384)
        {
            dy = (int)((uint)(dy + 384) / 768u) * -768 + dy;
        }
        return dy * dy + dx * dx;
    }

    /// <summary>
    /// Same wrapping as the int version but done by repeated adding or subtracting of the period,
    /// so a difference of several periods loops several times.
    /// </summary>
    internal static float WrappedDistanceSquared(int x0, int y0, float x1, float y1)
    {
        float dx = (float)((double)(float)x0 - x1);
        float dy = (float)((double)(float)y0 - y1);
        if (dx < -512f)
        {
            do
            {
                dx += 1024f;
            }
            while (dx < -512f);
        }
        if (dx >= 512f)
        {
            do
            {
                dx -= 1024f;
            }
            while (dx >= 512f);
        }
        if (dy < -384f)
        {
            do
            {
                dy += 768f;
            }
            while (dy < -384f);
        }
        if (dy >= 384f)
        {
            do
            {
                dy -= 768f;
            }
            while (dy >= 384f);
        }
        // Squares and sums in double, then narrows the result to float.
        double wideX = dx;
        double wideY = dy;
        return (float)(wideX * wideX + wideY * wideY);
    }

    /// <summary>
    /// All-float variant with the same wrapping steps as the mixed int and float overload.
    /// </summary>
    internal static float WrappedDistanceSquared(float x0, float y0, float x1, float y1)
    {
        float dx = (float)((double)x0 - x1);
        float dy = (float)((double)y0 - y1);
        if (dx < -512f)
        {
            do
            {
                dx += 1024f;
            }
            while (dx < -512f);
        }
        if (dx >= 512f)
        {
            do
            {
                dx -= 1024f;
            }
            while (dx >= 512f);
        }
        if (dy < -384f)
        {
            do
            {
                dy += 768f;
            }
            while (dy < -384f);
        }
        if (dy >= 384f)
        {
            do
            {
                dy -= 768f;
            }
            while (dy >= 384f);
        }
        double wideX = dx;
        double wideY = dy;
        return (float)(wideX * wideX + wideY * wideY);
    }

    /// <summary>
    /// Gives the signed shortest number of steps from chr1 to chr2 on a cycle of 27 character
    /// codes; space is mapped to 64, the code just below 'A', so the cycle runs from 64 through 'Z'
    /// (90).
    /// </summary>
    internal static int LetterDistance(sbyte chr1, sbyte chr2)
    {
        if (chr1 == 32)
        {
            chr1 = 64;
        }
        if (chr2 == 32)
        {
            chr2 = 64;
        }
        // For chr1 = 'A', chr2 = 'Z': result 25 is not below -25 + 27 = 2, so -2 is returned,
        // stepping back through 64 to 'Z'; a forward gap of 13 stays 13 and a gap of 14 becomes
        // -13.
        if (chr2 >= chr1)
        {
            int result = chr2 - chr1;
            if (result < chr1 - chr2 + 27)
            {
                return result;
            }
            return result - 27;
        }
        int delta = chr2 - chr1;
        int wrapped = delta + 27;
        // For chr1 = 'Z', chr2 = 'A': delta = -25, wrapped = 2, and 25 >= 2, so it returns +2.
        if (chr1 - chr2 >= wrapped)
        {
            return wrapped;
        }
        return delta;
    }

    /// <summary>
    /// Updates cur from prev for a tracked object with a four-slot ring. If the object is in both,
    /// it keeps the id, adds one to the seen count and derives velocity. If it is only in cur, it
    /// gets a fresh id. If it is absent from cur, its counters reset and the ring empties, with
    /// front 0 and free 4.
    /// </summary>
    internal static unsafe void UpdateHistory(GameStatus* game, History* prev, History* cur, int* stats)
    {
        byte* status = (byte*)game;
        byte* before = (byte*)prev;
        byte* now = (byte*)cur;

        if (*(now + TrackPresent) != 0)
        {
            if (*(before + TrackPresent) != 0)
            {
                byte* ring = now + TrackRing;
                // The oldest filled slot is (front - free - 1) mod 4. After the first push (front
                // 3, free 3) it is slot 3; with a full ring and front 3 it is slot 2, the slot the
                // next push will overwrite.
                short oldest = (short)(*(short*)(ring + RingFront) - *(short*)(ring + RingFree) - 1);
                if (oldest < 0)
                {
                    oldest = (short)(oldest + 4);
                }
                // The oldest position and time must be read before PushHistory runs, because with
                // a full ring the push writes over exactly that slot.
                int oldX = *(int*)(ring + RingX + oldest * 4);
                int oldY = *(int*)(ring + RingY + oldest * 4);
                *(int*)(now + ObjHistorySpan) = *(int*)(before + ObjHistorySpan) - *(int*)(ring + RingTime + oldest * 4) + *(int*)(status + StatusTimeStep);
                // The span just written is the previous span minus the oldest entry's time plus
                // this step. For a steady step s it grows s, 2s, 3s, 4s and then stays at 4s once
                // the ring is full, matching how many steps separate the oldest stored position
                // from now.
                PushHistory((HistoryRing*)(now + TrackRing), (GameObject*)cur, *(int*)(status + StatusTimeStep));
                int dx = *(int*)(now + ObjX) - oldX;
                int dy = *(int*)(now + ObjY) - oldY;
                // Same periodic wrapping as the int WrappedDistanceSquared, applied to the
                // displacement from the oldest ring position.
                if (dx < -512)
                {
                    dx = (-513 - dx >> 10) * 1024 + dx + 1024;
                }
                if (dx >= 512)
                {
                    dx = (dx + 512 >> 10) * -1024 + dx;
                }
                if (dy < -384)
                {
                    dy = (int)((uint)(-385 - dy) / 768u) * 768 + dy + 768;
                }
                if (dy >= 384)
                {
                    dy = (int)((uint)(dy + 384) / 768u) * -768 + dy;
                }
                // Velocity is displacement per unit of time; for dx = 40 over a span of 4, Vx =
                // 10.
                float span = *(int*)(now + ObjHistorySpan);
                *(float*)(now + ObjVx) = (float)dx / span;
                *(float*)(now + ObjVy) = (float)dy / span;
                *(int*)(now + ObjSeenCount) = *(int*)(before + ObjSeenCount) + 1;
                *(int*)(now + ObjId) = *(int*)(before + ObjId);
            }
            else
            {
                *(int*)(status + StatusNextId) = *(int*)(status + StatusNextId) + 1;
                *(int*)(now + ObjId) = *(int*)(status + StatusNextId);
                *(int*)(now + ObjHistorySpan) = 0;
                *(int*)(now + ObjSeenCount) = 0;
                // A new object's first entry gets time 0, so it adds nothing to later spans; the
                // push works on whatever front and free values cur's ring already holds.
                PushHistory((HistoryRing*)(now + TrackRing), (GameObject*)cur, 0);
            }
        }
        else
        {
            *(int*)(now + ObjHistorySpan) = 0;
            *(int*)(now + ObjSeenCount) = 0;
            *(short*)(now + TrackRing + RingFront) = 0;
            *(short*)(now + TrackRing + RingFree) = 4;
        }
    }

    /// <summary>
    /// Same tracking logic as UpdateHistory with the eight-slot ring, so the oldest index wraps by
    /// 8 and an absent object's ring resets to front 0, free 8.
    /// </summary>
    internal static unsafe void UpdateLongHistory(GameStatus* game, LongHistory* prev, LongHistory* cur, int* stats)
    {
        byte* status = (byte*)game;
        byte* before = (byte*)prev;
        byte* now = (byte*)cur;

        if (*(now + TrackPresent) != 0)
        {
            if (*(before + TrackPresent) != 0)
            {
                byte* ring = now + TrackRing;
                // For example, front 5 and free 0 gives oldest slot 4, the slot the coming
                // PushLongHistory overwrites.
                short oldest = (short)(*(short*)(ring + LongRingFront) - *(short*)(ring + LongRingFree) - 1);
                if (oldest < 0)
                {
                    oldest = (short)(oldest + 8);
                }
                int oldX = *(int*)(ring + LongRingX + oldest * 4);
                int oldY = *(int*)(ring + LongRingY + oldest * 4);
                *(int*)(now + ObjHistorySpan) = *(int*)(before + ObjHistorySpan) - *(int*)(ring + LongRingTime + oldest * 4) + *(int*)(status + StatusTimeStep);
                PushLongHistory((LongHistoryRing*)(now + TrackRing), (GameObject*)cur, *(int*)(status + StatusTimeStep));
                int dx = *(int*)(now + ObjX) - oldX;
                int dy = *(int*)(now + ObjY) - oldY;
                if (dx < -512)
                {
                    dx = (-513 - dx >> 10) * 1024 + dx + 1024;
                }
                if (dx >= 512)
                {
                    dx = (dx + 512 >> 10) * -1024 + dx;
                }
                if (dy < -384)
                {
                    dy = (int)((uint)(-385 - dy) / 768u) * 768 + dy + 768;
                }
                if (dy >= 384)
                {
                    dy = (int)((uint)(dy + 384) / 768u) * -768 + dy;
                }
                float span = *(int*)(now + ObjHistorySpan);
                *(float*)(now + ObjVx) = (float)dx / span;
                *(float*)(now + ObjVy) = (float)dy / span;
                *(int*)(now + ObjSeenCount) = *(int*)(before + ObjSeenCount) + 1;
                *(int*)(now + ObjId) = *(int*)(before + ObjId);
            }
            else
            {
                *(int*)(status + StatusNextId) = *(int*)(status + StatusNextId) + 1;
                *(int*)(now + ObjId) = *(int*)(status + StatusNextId);
                *(int*)(now + ObjHistorySpan) = 0;
                *(int*)(now + ObjSeenCount) = 0;
                PushLongHistory((LongHistoryRing*)(now + TrackRing), (GameObject*)cur, 0);
            }
        }
        else
        {
            *(int*)(now + ObjHistorySpan) = 0;
            *(int*)(now + ObjSeenCount) = 0;
            *(short*)(now + TrackRing + LongRingFront) = 0;
            *(short*)(now + TrackRing + LongRingFree) = 8;
        }
    }

    /// <summary>
    /// Stores the object's current position and the time value adt as the newest entry. Front moves
    /// down by one, wrapping 0 to 3, so entries fill slots 3, 2, 1, 0 and then repeat.
    /// </summary>
    internal static unsafe void PushHistory(HistoryRing* ring, GameObject* o, int adt)
    {
        byte* slots = (byte*)ring;
        byte* source = (byte*)o;
        short front = *(short*)(slots + RingFront);
        if (front == 0)
        {
            *(short*)(slots + RingFront) = 3;
        }
        else
        {
            *(short*)(slots + RingFront) = (short)(front - 1);
        }
        short freeSlots = *(short*)(slots + RingFree);
        // The free count stops at 0 once all four slots are filled; UpdateHistory relies on it to
        // locate the oldest entry.
        if (freeSlots > 0)
        {
            *(short*)(slots + RingFree) = (short)(freeSlots - 1);
        }
        *(int*)(slots + RingX + *(short*)(slots + RingFront) * 4) = *(int*)(source + ObjX);
        *(int*)(slots + RingY + *(short*)(slots + RingFront) * 4) = *(int*)(source + ObjY);
        *(int*)(slots + RingTime + *(short*)(slots + RingFront) * 4) = adt;
    }

    /// <summary>
    /// Eight-slot version of PushHistory: front wraps from 0 to 7, and free counts down from 8 and
    /// stops at 0.
    /// </summary>
    internal static unsafe void PushLongHistory(LongHistoryRing* ring, GameObject* o, int adt)
    {
        byte* slots = (byte*)ring;
        byte* source = (byte*)o;
        short front = *(short*)(slots + LongRingFront);
        if (front == 0)
        {
            *(short*)(slots + LongRingFront) = 7;
        }
        else
        {
            *(short*)(slots + LongRingFront) = (short)(front - 1);
        }
        short freeSlots = *(short*)(slots + LongRingFree);
        if (freeSlots > 0)
        {
            *(short*)(slots + LongRingFree) = (short)(freeSlots - 1);
        }
        *(int*)(slots + LongRingX + *(short*)(slots + LongRingFront) * 4) = *(int*)(source + ObjX);
        *(int*)(slots + LongRingY + *(short*)(slots + LongRingFront) * 4) = *(int*)(source + ObjY);
        *(int*)(slots + LongRingTime + *(short*)(slots + LongRingFront) * 4) = adt;
    }
}
