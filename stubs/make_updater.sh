#!/usr/bin/env bash
# Stand-in for the WebInCal side that publishes Updater.txt: encrypts a plain broadcast text
# with the key and IV that the Lockdll stand-in decrypts with.
# Usage: make_updater.sh <plain text file> <Updater.txt to write>
set -e
openssl enc -aes-256-cbc -K 5374616e642d696e206b657920666f72207468652062726f616463617374212e \
	-iv 496e43616c2042726f61646361737421 -in "$1" -out "$2"
