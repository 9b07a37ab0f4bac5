# The tests' SMTP peer: takes one mail on 127.0.0.1:<port>, prints it to stdout and exits.
import asyncio, sys

async def session(reader, writer):
    def send(line):
        writer.write((line + "\r\n").encode())
    send("220 localhost test SMTP")
    mail, data = [], False
    while True:
        line = (await reader.readline()).decode("utf-8", "replace").rstrip("\r\n")
        if data:
            if line == ".":
                data = False
                send("250 queued")
            else:
                mail.append(line[1:] if line.startswith("..") else line)
            continue
        cmd = line[:4].upper()
        if cmd in ("EHLO", "HELO"):
            send("250 localhost")
        elif cmd == "DATA":
            data = True
            send("354 end with .")
        elif cmd == "QUIT":
            send("221 bye")
            await writer.drain()
            writer.close()
            print("\n".join(mail), flush=True)
            done.set()
            return
        else:
            send("250 ok")
        await writer.drain()

async def main():
    global done
    done = asyncio.Event()
    server = await asyncio.start_server(session, "127.0.0.1", int(sys.argv[1]))
    print("ready", flush=True)
    await asyncio.wait_for(done.wait(), 30)

asyncio.run(main())
