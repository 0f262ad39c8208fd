/*
 * Combines a broadcast, one of its cameras, the customer and the server list into one
 * camera-shaped object. It does this by inheriting BroadcastCamera and copying the camera's
 * settings onto itself. The constructor then takes the OBS root folder to be two levels above the
 * directory of the camera's OBSFilename. It marks that folder valid only when it lies outside
 * Program Files and contains portable_mode.txt. Either failed check throws out of the constructor,
 * so RootFolderValid stays false only when there is no filename or the path has too few parent
 * folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Domain.Entities
{
    public class StreamSource : BroadcastCamera
    {
        public Broadcast? Broadcast { get; set; }      

        public BroadcastCamera? Camera { get; set; }

        public Customer? Customer { get; set; }

        public IEnumerable<Server>? Servers { get; set; }

        public int BroadcastId { get; set; }

        public bool Initialized { get; set; }

        public string RootFolder { get; set; } = "";

        public bool RootFolderValid { get; set; }

       
        public StreamSource(Broadcast broadcast, BroadcastCamera camera, Customer customer, IEnumerable<Server> servers)
        {
            Broadcast = broadcast;

            Camera = camera;

            Customer = customer;

            Servers = servers;

            OBSWebsocketAuthRequired = camera.OBSWebsocketAuthRequired;

            OBSWebsocketDebugEnabled = camera.OBSWebsocketDebugEnabled;

            OBSWebsocketServerEnabled = camera.OBSWebsocketServerEnabled;

            OBSWebsocketAlertsEnabled = camera.OBSWebsocketAlertsEnabled;

            OBSRecordingFolder = camera.OBSRecordingFolder;

            OBSRecordingFormat = camera.OBSRecordingFormat;

            OBSRateControl = camera.OBSRateControl;

            OBSFramesPerSecond = camera.OBSFramesPerSecond;

            OBSKeyFramesPerSecond = camera.OBSKeyFramesPerSecond;

            OBSBitrate = camera.OBSBitrate;

            OBSPort = camera.OBSPort;

            OBSFilename = camera.OBSFilename;

            Name = camera.Name;

            Active = camera.Active;

            Pubpoint = camera.Pubpoint;

            WowzaApplication = camera.WowzaApplication;

            SceneName = camera.SceneName;

            // SectionId is taken from the broadcast, not the camera, unlike the other copied
            // settings.
            SectionId = broadcast.SectionId;

            OBSRecordWhenStreaming = camera.OBSRecordWhenStreaming;

            OBSKeepRecordingWhenStreamStops = camera.OBSKeepRecordingWhenStreamStops;

            // Id takes the camera's id, so this object is identified as the camera, while
            // BroadcastId keeps the broadcast's id separately.
            Id = camera.Id;

            BroadcastId = broadcast.Id;

            if(camera!=null && camera.OBSFilename != null)
            {
                var fi = new FileInfo(camera.OBSFilename);
                if(fi!=null)
                {
                    // Example: D:/a/b/c/file.mkv has directory D:/a/b/c, whose grandparent D:/a
                    // becomes the root; a shallow path such as D:/file yields null and leaves
                    // RootFolderValid false.
                    var root = fi.Directory?.Parent?.Parent?.FullName;
                    if (root != null)
                    {
                        // CheckIfInProgramFiles either returns false or throws, so whenever it
                        // returns, this branch is taken.
                        if (!CheckIfInProgramFiles(root))
                        {
                            // CheckIfOBSIsPortable either returns true or throws, so reaching the
                            // assignments means the marker file was found.
                            if (CheckIfOBSIsPortable(root))
                            {
                                RootFolder = root;
                                RootFolderValid = true;
                            }                           
                        }

                    }
          
                 }
            }
            
        }

        private bool CheckIfInProgramFiles(string basePath)
        {
            var path = basePath.Trim().ToLower();
            // In a 32-bit process ProgramFiles can report the (x86) folder, so stripping that
            // suffix gives the plain Program Files path; everything is lower-cased so the
            // substring test ignores case.
            var programFiles = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).Replace("(x86)","").Trim().ToLower();
            var programFilesX86 = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86).ToLower();
            // A system without these folders reports them empty, and every path contains "".
            if ((programFilesX86.Length > 0 && path.Contains(programFilesX86)) || (programFiles.Length > 0 && path.Contains(programFiles)))
            {
                // Throwing here aborts the StreamSource constructor.
                throw new Exception("OBS is not installed in a valid directory. OBS cannot be placed inside the Program Files folder!");
            }
            return false;
        }

        private bool CheckIfOBSIsPortable(string basePath)
        {
            // The marker file is looked for directly inside the root folder, joined with a forward
            // slash.
            if (!File.Exists($"{basePath}/portable_mode.txt"))
            {
                throw new Exception("OBS is not configured properly. OBS must be installed in portable mode!");
            }
            return true;
        }     

    }
}
